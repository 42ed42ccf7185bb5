// Stand-in for SVG Importer: an SVGImage shows the SVGAsset that Resources.Load gives.
namespace SVGImporter
{
    public class SVGAsset : UnityEngine.Object { }

    public class SVGImage : UnityEngine.UI.Graphic
    {
        public SVGAsset vectorGraphics;
    }
}
