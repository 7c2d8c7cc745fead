// Stand-in for SharpShell.Attributes.COMServerAssociationAttribute and AssociationType, which tell
// the SharpShell framework which shell items an extension is registered for.
using System;

namespace SharpShell.Attributes
{
    public enum AssociationType
    {
        AllFiles
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType, params string[] associations)
        {
            AssociationType = associationType;
            Associations = associations;
        }

        public AssociationType AssociationType { get; }

        public string[] Associations { get; }
    }
}
