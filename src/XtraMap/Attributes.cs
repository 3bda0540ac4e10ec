/*
 * Supplies category name constants and two attributes that only carry metadata; neither attribute
 * does any lookup or checking here.
 */
using System;
using System.ComponentModel;

namespace DevExpress.XtraMap {
    public static class CategoryNames {
        public const string Behavior = "Behavior";
        public const string Data = "Data";
    }

    public class DevExpressXtraMapLocalizedDescriptionAttribute : DescriptionAttribute {
        /// <summary>
        /// The given name is used directly as the description text; no localized string is looked
        /// up here.
        /// </summary>
        public DevExpressXtraMapLocalizedDescriptionAttribute(string name) : base(name) {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class PreferableMemberAttribute : Attribute {
        readonly string typeName;
        readonly string memberName;
        readonly string memberTypeName;
        public string TypeName { get { return typeName; } }
        public string MemberName { get { return memberName; } }
        public string MemberTypeName { get { return memberTypeName; } }
        public PreferableMemberAttribute(string typeName, string memberName, string memberTypeName) {
            this.typeName = typeName;
            this.memberName = memberName;
            this.memberTypeName = memberTypeName;
        }
    }
}
