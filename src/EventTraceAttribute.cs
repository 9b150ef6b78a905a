/*
 * Attribute registered with the core manager that hands an integer tag to ManagerAttribute.
 */
using BDFramework;
using BDFramework.Mgr;
using UnityEngine;


    [Manager(ManagerName.Core)]
    public class EventTraceAttribute : ManagerAttribute
    {
        public EventTraceAttribute(int intTag) : base(intTag)
        {
        }
    }
