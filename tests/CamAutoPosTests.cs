using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CamAutoPosTests : TestBase
{
    static readonly Vector3[] pointArray = { new Vector3(0, 0, 10), new Vector3(2, 1, 12), new Vector3(-3, 4, 8), new Vector3(1, -2, 15) };

    [Fact]
    public void turnedCameraFramesEveryPointWithTheBoundsTouching()
    {
        Quaternion rot = Quaternion.Euler(20f, 30f, 10f);
        Vector3 position = CamAutoPos.calcCamPos(pointArray, rot, 25f, 40f);
        float tanV = Mathf.Tan(25f * Mathf.Deg2Rad), tanH = Mathf.Tan(40f * Mathf.Deg2Rad);

        // How far each point stands outside the four bounds, in the camera's frame: never above 0,
        // and 0 where a bound touches a point.
        float[] slackArray = pointArray.Select(p =>
        {
            Vector3 d = p - position;
            // The point's offset expressed on the camera's right, up and forward axes.
            float x = Vector3.Dot(d, rot * new Vector3(1, 0, 0)), y = Vector3.Dot(d, rot * new Vector3(0, 1, 0)), z = Vector3.Dot(d, rot * new Vector3(0, 0, 1));
            Assert.True(z > 0);
            // A point is inside when |x| <= z·tanH and |y| <= z·tanV. The slack is its larger
            // overshoot.
            return Math.Max(Math.Abs(x) - z * tanH, Math.Abs(y) - z * tanV);
        }).ToArray();
        Assert.All(slackArray, s => Assert.True(s < 1e-3f));
        // At least one point must sit on a bound, so the camera is no farther back than needed.
        Assert.True(slackArray.Max() > -1e-3f);
    }

    [Fact]
    public void znearKeepsTheCameraThatFarBeforeTheNearestPoint()
    {
        Vector3[] onePoint = { new Vector3(0, 0, 10) };
        // Without znear the camera stands on the single point (z 10). With znear 2 it stands 2
        // before it (z 8).
        Assert.Equal(10f, CamAutoPos.calcCamPos(onePoint, Quaternion.identity, 30f, 40f).z, 3);
        Assert.Equal(8f, CamAutoPos.calcCamPos(onePoint, Quaternion.identity, 30f, 40f, 2f).z, 3);
    }

    [Fact]
    public void defaultsComeFromTheMainCameraAndTheScreen()
    {
        // The horizontal half-angle comes from the 30° vertical one scaled by 1080/1920: atan(tan
        // 30° × 0.5625) ≈ 18.0°.
        float hfv = (float)(Math.Atan(Math.Tan(Math.PI / 6) * 1080 / 1920) * 180 / Math.PI);
        CamAutoPos camAutoPos = new CamAutoPos();
        Assert.Equal(CamAutoPos.calcCamPos(pointArray, Quaternion.identity, 30f, hfv, 0.3f, 1000f).ToString(), camAutoPos.getCamPos(pointArray).ToString());

        // Equality covers rotation, both angles, znear and zfar. Null and other types are never
        // equal.
        Assert.True(camAutoPos.Equals(new CamAutoPos(Quaternion.identity, 30f, hfv, 0.3f, 1000f)));
        Assert.False(camAutoPos.Equals(new CamAutoPos(Quaternion.Euler(0f, 90f, 0f))));
        Assert.False(camAutoPos.Equals(new CamAutoPos(Znear: 1f)));
        Assert.False(camAutoPos.Equals(null));
        Assert.False(camAutoPos.Equals("camera"));
    }
}
