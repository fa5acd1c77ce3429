using System;
using System.Collections.Generic;

namespace RSG {
    /// <summary>
    /// The primary promise interface.
    /// Allows access to the public API for both Promise and Promise{T}.
    /// </summary>
    public interface IPromise<PromisedT> {
        /// <summary>
        /// The unique ID of this promise instance.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Give this promise a friendly name to help with debugging.
        /// </summary>
        IPromise<PromisedT> WithName(string name);

        /// <summary>
        /// Completes the promise.
        /// onResolved is called on successful completion.
        /// onRejected is called on error.
        /// </summary>
        void Done(Action<PromisedT> onResolved, Action<Exception> onRejected);

        /// <summary>
        /// Completes the promise.
        /// onResolved is called on successful Promise Completion.
        /// </summary>
        void Done(Action<PromisedT> onResolved);

        /// <summary>
        /// Completes the promise.
        /// </summary>
        void Done();

        /// <summary>
        /// Adds a rejection callback.
        /// If the promise is rejected, onRejected is invoked with the rejection value.
        /// Returns a new promise that is resolved when the error callback finishes.
        /// </summary>
        IPromise Catch(Action<Exception> onRejected);

        /// <summary>
        /// Adds a rejection callback.
        /// If the promise is rejected, onRejected is invoked with the rejection value.
        /// Returns a promise of the original type.
        /// </summary>
        IPromise<PromisedT> Catch(Func<Exception, PromisedT> onRejected);

        /// <summary>
        /// Adds a resolve / rejection callback, and returns a new promise chained from the original promise.
        /// If the original promise is resolved, the resolve callback is invoked with the value.
        /// Returns a new promise for a different value, that is resolved when the new promise is resolved.
        /// </summary>
        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved);

        /// <summary>
        /// Adds a resolve callback, and returns a new promise chained from the original promise.
        /// If the original promise is resolved, the resolve callback is invoked with the value.
        /// Returns a new promise for a different value, that is resolved when the new promise is resolved.
        /// </summary>
        IPromise Then(Func<PromisedT, IPromise> onResolved);

        /// <summary>
        /// Adds a resolve callback, and returns a new promise chained from the original promise.
        /// If the original promise is resolved, the resolve callback is invoked with the value.
        /// </summary>
        IPromise Then(Action<PromisedT> onResolved);

        /// <summary>
        /// Adds a resolve / rejection callback, and returns a new promise chained from the original promise.
        /// If the original promise is resolved, the resolve callback is invoked with the value.
        /// If the original promise is rejected, the error callback is invoked with the value.
        /// Returns a new promise for a different value, that is resolved when the new promise is resolved.
        /// </summary>
        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved, Func<Exception, IPromise<ConvertedT>> onRejected);

        /// <summary>
        /// Adds a resolve / rejection callback, and returns a new promise chained from the original promise.
        /// If the original promise is resolved, the resolve callback is invoked with the value.
        /// If the original promise is rejected, the error callback is invoked with the value.
        /// Returns a new promise that is resolved when the new promise is resolved.
        /// </summary>
        IPromise Then(Func<PromisedT, IPromise> onResolved, Action<Exception> onRejected);

        /// <summary>
        /// Adds a resolve / rejection callback, and returns a new promise chained from the original promise.
        /// If the original promise is resolved, the resolve callback is invoked with the value.
        /// If the original promise is rejected, the error callback is invoked with the value.
        /// </summary>
        IPromise Then(Action<PromisedT> onResolved, Action<Exception> onRejected);

        /// <summary>
        /// Adds a resolve / rejection / progress callback, and returns a new promise chained from the original promise.
        /// If the original promise is resolved, the resolve callback is invoked with the value.
        /// If the original promise is rejected, the error callback is invoked with the value.
        /// Returns a new promise for a different value, that is resolved when the new promise is resolved.
        /// </summary>
        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved, Func<Exception, IPromise<ConvertedT>> onRejected, Action<float> onProgress);

        /// <summary>
        /// Adds a resolve / rejection / progress callback, and returns a new promise chained from the original promise.
        /// If the original promise is resolved, the resolve callback is invoked with the value.
        /// If the original promise is rejected, the error callback is invoked with the value.
        /// Returns a new promise that is resolved when the new promise is resolved.
        /// </summary>
        IPromise Then(Func<PromisedT, IPromise> onResolved, Action<Exception> onRejected, Action<float> onProgress);

        /// <summary>
        /// Adds a resolve / rejection / progress callback, and returns a new promise chained from the original promise.
        /// If the original promise is resolved, the resolve callback is invoked with the value.
        /// If the original promise is rejected, the error callback is invoked with the value.
        /// </summary>
        IPromise Then(Action<PromisedT> onResolved, Action<Exception> onRejected, Action<float> onProgress);

        /// <summary>
        /// Adds a resolve callback that returns a value, and returns a new promise chained from the original promise.
        /// If the original promise is resolved, the transform callback is invoked with the value.
        ///     The return value of the callback is the new value of the promise.
        /// </summary>
        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, ConvertedT> transform);

        /// <summary>
        /// Adds a resolve callback that returns a sequence of promises, then returns a new promise
        /// whose value is the sequence of the values of those promises.
        /// </summary>
        IPromise<IEnumerable<ConvertedT>> ThenAll<ConvertedT>(Func<PromisedT, IEnumerable<IPromise<ConvertedT>>> chain);

        /// <summary>
        /// Adds a resolve callback that returns a sequence of non-generic promises, then returns a new non-generic promise.
        /// </summary>
        IPromise ThenAll(Func<PromisedT, IEnumerable<IPromise>> chain);

        /// <summary>
        /// Adds a resolve callback that returns a sequence of promises, then returns a new promise of the specified type.
        /// </summary>
        IPromise<ConvertedT> ThenRace<ConvertedT>(Func<PromisedT, IEnumerable<IPromise<ConvertedT>>> chain);

        /// <summary>
        /// Adds a resolve callback that returns a sequence of non-generic promises, then returns a new non-generic promise.
        /// </summary>
        IPromise ThenRace(Func<PromisedT, IEnumerable<IPromise>> chain);

        /// <summary>
        /// Adds a finally callback.
        /// </summary>
        IPromise<PromisedT> Finally(Action onComplete);

        /// <summary>
        /// Adds a continuation callback.
        /// Returns a new non-generic promise.
        /// </summary>
        IPromise ContinueWith(Func<IPromise> onResolved);

        /// <summary>
        /// Adds a continuation callback.
        /// Returns a new promise of the specified type.
        /// </summary>
        IPromise<ConvertedT> ContinueWith<ConvertedT>(Func<IPromise<ConvertedT>> onComplete);

        /// <summary>
        /// Adds a progress callback.
        /// </summary>
        IPromise<PromisedT> Progress(Action<float> onProgress);
    }
}
