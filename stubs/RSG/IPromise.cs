// Stand-in for RSG's non-generic IPromise (C-Sharp-Promise library; written for this project, not the library's code).
using System;
using System.Collections.Generic;

namespace RSG {
    /// <summary>
    /// Unlike RSG's IPromise, this interface declares no ThenSequence and fewer Then overloads.
    /// </summary>
    public interface IPromise {
        int Id { get; }
        IPromise WithName(string name);
        void Done(Action onResolved, Action<Exception> onRejected);
        void Done(Action onResolved);
        void Done();
        IPromise Catch(Action<Exception> onRejected);
        IPromise Then(Action onResolved);
        IPromise Then(Action onResolved, Action<Exception> onRejected);
        IPromise Then(Func<IPromise> onResolved);
        IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved);
        IPromise ThenAll(Func<IEnumerable<IPromise>> chain);
        IPromise ThenRace(Func<IEnumerable<IPromise>> chain);
        IPromise Finally(Action onComplete);
        IPromise ContinueWith(Func<IPromise> onComplete);
        IPromise Progress(Action<float> onProgress);
    }
}
