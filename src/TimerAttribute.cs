/*
 * Passes an integer tag to ManagerAttribute; TimerManager and TaskManager use it.
 */
using BDFramework.Mgr;

public class TimerAttribute : ManagerAttribute
{
    public TimerAttribute(int intTag) : base(intTag) { }
}
