using Xamarin.Forms;

namespace Egg.Forms.Shared.DataModels
{
    /// <summary>
    /// One option of a MenuPage: shown only when ShouldShow is true; a tap runs TapCommand.
    /// </summary>
    public class MenuDto
    {
        public bool ShouldShow { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The option's icon, e.g. "res:Resources.Svg.Audit".
        /// </summary>
        public string SvgPath { get; set; }

        public Command TapCommand { get; set; }
    }
}
