namespace DALSAFEN.MVVM.Annotations 
{
    /// <summary>
    /// Specifies assertion type
    /// </summary>
    internal enum AssertionConditionType {

        /// <summary>
        /// Indicates a valid value for a True condition check
        /// </summary>
        IS_TRUE = 0,

        /// <summary>
        /// Indicates a valid value for a False condition check
        /// </summary>
        IS_FALSE = 1,

        /// <summary>
        /// Indicates a valid value for a Null condition check
        /// </summary>
        IS_NULL = 2,

        /// <summary>
        /// Indicates a valid value for a Not Null condition check
        /// </summary>
        IS_NOT_NULL = 3

    }

    /// <summary>
    /// Indicates collection access type.
    /// </summary>
    [System.Flags]
    internal enum CollectionAccessType 
    {

        /// <summary>
        /// Usage of the collection can not be detected, analysis results might be inaccurate
        /// </summary>
        None = 0,

        /// <summary>
        /// Method only reads values
        /// </summary>
        Read = 1,

        /// <summary>
        /// Method modifies values of existing T objects
        /// </summary>
        ModifyExistingContent = 2,

        /// <summary>
        /// Method may modify the collection structure, eg: Add, Update, Remove, Clear
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4

    }

    /// <summary>
    /// Specifies which public members should be used, either explicitly or implicitly, from a source code.
    /// Used on types and methods
    /// </summary>
    [System.Flags]
    internal enum ImplicitUseTargetFlags 
    {

        /// <summary>
        /// Default, applies to the marked entity itself
        /// </summary>
        Default = Itself,

        /// <summary>
        /// Will apply to itself, unless other flag specified
        /// </summary>
        Itself = 1,

        /// <summary>
        /// Will apply to members only
        /// </summary>
        Members = 2,

        /// <summary>
        /// Will use itself and members
        /// </summary>
        WithMembers = Itself | Members

    }

    /// <summary>
    /// Specifies the details of implicitly used symbol when it is marked as <see cref="DALSAFEN.MVVM.Annotations.ImplicitUseTargetFlags.WithMembers"/> or <see cref="ImplicitUseTargetFlags.Members"/>.
    /// </summary>
    [System.Flags]
    internal enum ImplicitUseKindFlags 
    {

        /// <summary>
        /// Combines access, assignment and instantiation with fixed constructor signature.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        /// Only entity marked with attribute considered used.
        /// When applied to a field, property or parameter it indicates the value is read.
        /// When applied to a method it indicates the method is called somewhere in the code.
        /// </summary>
        Access = 1,

        /// <summary>
        /// Indicates implicit assignment to a member.
        /// When applied to a field, property or parameter it indicates the value is assigned somewhere in the code.
        /// </summary>
        Assign = 2,

        /// <summary>
        /// Indicates implicit instantiation of a type with fixed constructor signature.
        /// That means any unused constructor parameters won't be reported as such.
        /// Used only on types.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// Indicates implicit instantiation of a type.
        /// Used only on types.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8,

    }
}
