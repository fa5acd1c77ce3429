using System;

namespace RSG {
    /// <summary>
    /// Interface for promise based timers.
    /// </summary>
    public interface IPromiseTimer {
        /// <summary>
        /// Returns a promise that resolves after a certain amount of time.
        /// </summary>
        IPromise WaitFor(float seconds);

        /// <summary>
        /// Returns a promise that resolves when the predicate function returns true.
        /// </summary>
        IPromise WaitUntil(Func<TimeData, bool> predicate);

        /// <summary>
        /// Returns a promise that resolves when the predicate function returns false.
        /// </summary>
        IPromise WaitWhile(Func<TimeData, bool> predicate);

        /// <summary>
        /// Advances the timer by the given amount of time.
        /// </summary>
        void Update(float deltaTime);

        /// <summary>
        /// Causes the specified promise to be rejected if it hasn't already been completed.
        /// </summary>
        bool Cancel(IPromise promise);
    }
}
