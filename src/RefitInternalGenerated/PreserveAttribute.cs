using System;
using System.Diagnostics.CodeAnalysis;

namespace DeviceProxy.RefitInternalGenerated
{
    /// <summary>
    /// Marker attribute with no behaviour of its own; the generated Refit client carries it so the
    /// client type and its members are kept when unused code is stripped.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    internal sealed class PreserveAttribute : Attribute {
        /// <summary>
        /// Determines if all members of this type should be preserved.
        /// </summary>
        public bool AllMembers;
        /// <summary>
        /// Determines if the preserved member should include the conditional compilation
        /// symbol.
        /// </summary>
        public bool Conditional;
    }
}
