namespace NGenerics
{
    /// <summary>
    /// Represents a number of constants used internally by NGenerics.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Represents the error message given when an operation is performed upon an array, dictionary or
        /// similar structure that does not have enough space to fulfil the request.
        /// </summary>
        public const string NotEnoughSpaceInTheTargetArray = "Not enough space in the target array.";
    }
}
