namespace RSG {
    /// <summary>
    /// The pending promise interface.
    /// Contains the methods required to resolve a promise internally.
    /// </summary>
    public interface IPendingPromise : IRejectable {
        /// <summary>
        /// The Id of the promise.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Resolve the associated promise.
        /// </summary>
        void Resolve();

        /// <summary>
        /// Report that the promise has some progress value.
        /// </summary>
        void ReportProgress(float progress);
    }

    /// <summary>
    /// The pending promise interface.
    /// Contains the methods required to resolve a promise internally.
    /// </summary>
    public interface IPendingPromise<PromisedT> : IRejectable {
        /// <summary>
        /// The Id of the promise.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Resolve the associated promise with a value.
        /// </summary>
        void Resolve(PromisedT value);

        /// <summary>
        /// Report that the promise has some progress value.
        /// </summary>
        void ReportProgress(float progress);
    }
}
