/*
 * String values for a log entry's type: Information, Error or Warning.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class LogMeta
    {
        public const string InformationType = "Information";
        public const string ErrorType = "Error";
        public const string WarningType = "Warning";
      
    }
}
