/*
 * Attribute, itself registered with the core manager, that hands an integer tag to the framework's
 * ManagerAttribute base.
 */
using BDFramework;
using BDFramework.Mgr;
using UnityEngine;


    [Manager(ManagerName.Core)]
    public class ADAttribute : ManagerAttribute
    {
        public ADAttribute(int intTag) : base(intTag)
        {
        }
    }
