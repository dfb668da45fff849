// Stand-in for the XamSvg.XamForms package: the SvgImage view and the library's setup call. It is
// a renderer's part, so nothing draws the SVG here; the view only holds the Svg path it is given.
using Xamarin.Forms;

namespace XamSvg
{
    public static class Setup
    {
        public static void InitSvgLib()
        {
        }
    }
}

namespace XamSvg.XamForms
{
    public class SvgImage : View
    {
        public static readonly BindableProperty SvgProperty =
            BindableProperty.Create(nameof(Svg), typeof(string), typeof(SvgImage));

        /// <summary>
        /// Where the SVG comes from, e.g. "res:Resources.Svg.Audit" for an embedded resource.
        /// </summary>
        public string Svg
        {
            get => (string) GetValue(SvgProperty);
            set => SetValue(SvgProperty, value);
        }
    }
}
