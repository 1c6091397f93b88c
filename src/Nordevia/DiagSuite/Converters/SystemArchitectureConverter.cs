/*
 * Labels true as "64-Bit" and false or null as "32-Bit".
 */
namespace Nordevia.DiagSuite.Converters
{
    public class SystemArchitectureConverter : BaseBoolConverter
    {
        public SystemArchitectureConverter() : base("64-Bit", "32-Bit")
        {
        }
    }
}
