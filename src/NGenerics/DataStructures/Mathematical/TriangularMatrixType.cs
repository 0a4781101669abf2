namespace NGenerics.DataStructures.Mathematical
{
    /// <summary>
    /// Represents the type of triangular matrix.
    /// </summary>
    public enum TriangularMatrixType
    {
        /// <summary>
        /// Specifies that the matrix is not triangular.
        /// </summary>
        None,
        /// <summary>
        /// Specifies that the matrix is an upper triangular matrix.
        /// </summary>
        Upper,
        /// <summary>
        /// Specifies that the matrix is a lower triangular matrix.
        /// </summary>
        Lower,
        /// <summary>
        /// Specifies that the matrix is a diagonal matrix.
        /// </summary>
        Diagonal
    }
}
