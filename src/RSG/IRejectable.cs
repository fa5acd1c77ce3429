using System;

namespace RSG {
    /// <summary>
    /// Something that can be rejected with an exception.
    /// </summary>
    public interface IRejectable {
        /// <summary>
        /// Reject with the given exception.
        /// </summary>
        void Reject(Exception ex);
    }
}
