/*
 * Shows true as "Yes" and false or null as "No".
 */
namespace Nordevia.DiagSuite.Converters
{
    public class YesNoConverter : BaseBoolConverter
    {
        public YesNoConverter() : base("Yes", "No")
        {
        }
    }
}
