namespace RankTracker.Ui.Annotations
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Used to indicate the order of members of a type cannot be re-arranged and therefore the order cannot
    /// violate coding standards.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    [Conditional("JETBRAINS_ANNOTATIONS")]
    public sealed class NoReorder : Attribute
    {
    }
}
