namespace RSG {
    /// <summary>
    /// A promise can implement this interface to be able to retrieve
    /// debugging information about all pending promises in the system.
    /// </summary>
    public interface IPromiseInfo {
        /// <summary>
        /// The Id of the promise.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// The human readable name of the promise.
        /// </summary>
        string Name { get; }
    }
}
