/*
 * Column names for a project component: its number and name, the ProNo of its project, and one
 * column each for Processer, Tester and Validater.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class ComponentMeta
    {
        public const string ComponentNoField = "ComponentNo";
        public const string ComponentNameField = "ComponentName";
        public const string ProNoField = "ProNo";
        public const string ProcesserField = "Processer";
        public const string TesterField = "Tester";
        public const string ValidaterField = "Validater";
    }
}
