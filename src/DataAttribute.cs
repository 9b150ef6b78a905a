/*
 * Attribute registered with the core manager that hands an integer tag to ManagerAttribute.
 */
using BDFramework;
using BDFramework.Mgr;

    [Manager(ManagerName.Core)]
    public class DataAttribute : ManagerAttribute
    {
        public DataAttribute(int intTag) : base(intTag)
        {
        }
    }
