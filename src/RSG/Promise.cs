using System;

namespace RSG {
    /// <summary>
    /// This holds a progress callback together with the IRejectable it is registered for.
    /// </summary>
    public struct ProgressHandler {
        public Action<float> callback;
        public IRejectable rejectable;
    }

    public struct RejectHandler {
        public Action<Exception> callback;
        public IRejectable rejectable;
    }

    /// <summary>
    /// A promise starts as Pending, the first member and so the default, and changes state once to
    /// Rejected or Resolved.
    /// </summary>
    public enum PromiseState {
        Pending,
        Rejected,
        Resolved
    }

    /// <summary>
    /// elapsedTime and elapsedUpdates count from the start of the timer. deltaTime covers only the
    /// last step.
    /// </summary>
    public struct TimeData {
        /// <summary>
        /// The time in seconds since the timer was started.
        /// </summary>
        public float elapsedTime;

        /// <summary>
        /// The time in seconds between this frame and the previous frame.
        /// </summary>
        public float deltaTime;

        /// <summary>
        /// The number of update cycles this timer has gone through.
        /// </summary>
        public int elapsedUpdates;
    }
}
