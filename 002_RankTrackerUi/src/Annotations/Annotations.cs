using System;
using RankTracker.Ui.Annotations;

namespace RankTracker.Ui.Annotations
{
    /// <summary>
    /// The values are bit flags and are meant to be combined with bitwise OR.
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines access, assignment and fixed-signature instantiation, which gives the
        /// value 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        /// <summary>Only entity marked with attribute considered used</summary>
        Access = 1,
        /// <summary>Indicates implicit assignment to a member</summary>
        Assign = 2,
        /// <summary>
        ///     Indicates implicit instantiation of a type with fixed constructor signature
        ///     (That is, implicit instantiation of a type without explicitly defined constructor)
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,
        /// <summary>
        ///     Indicates implicit instantiation of a type
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8
    }

    /// <summary>
    /// The target flags describe which parts count as used. WithMembers, which gives the value 3,
    /// covers both the marked entity and its members.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default means the marked entity only, so its members are not counted as used.
        /// </summary>
        Default = Itself,
        Itself = 1,
        /// <summary>Members of entity marked with attribute are considered used</summary>
        Members = 2,
        /// <summary> Entity marked with attribute and all its members considered used </summary>
        WithMembers = Itself | Members
    }

    /// <summary>
    ///     Specifies assertion type. If the assertion method argument satisfies the condition,
    ///     then the execution continues. Otherwise, execution is assumed to be halted.
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>Marked parameter should be evaluated to true</summary>
        IS_TRUE = 0,
        /// <summary>Marked parameter should be evaluated to false</summary>
        IS_FALSE = 1,
        /// <summary>Marked parameter should be evaluated to null value</summary>
        IS_NULL = 2,
        /// <summary>Marked parameter should be evaluated to not null value</summary>
        IS_NOT_NULL = 3,
    }
}
