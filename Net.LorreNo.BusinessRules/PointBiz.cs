/*
 * Declares a public class that has no members and so provides no behavior.
 */
using Net.LorreNo.DataAccess;

namespace Net.LorreNo.BusinessRules
{
    public class PointBiz
    {
    }
}
