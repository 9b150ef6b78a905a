/*
 * Passes an integer tag to the ManagerAttribute base.
 */
using BDFramework.Mgr;

public class TaskAttribute : ManagerAttribute
{
    public TaskAttribute(int intTag) : base(intTag) { }
}
