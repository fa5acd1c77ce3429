// Stand-in for RSG's Promise and Promise<T> (C-Sharp-Promise library; written for this project from
// the interfaces in src/RSG and the callers, not the library's code). Handlers run synchronously when
// the promise settles; handlers added after settling run at once. A handler that throws rejects the
// promise it returns.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace RSG {
    /// <summary>
    /// RSG's promise tracking (EnablePromiseTracking and its set of pending promises) has no
    /// counterpart in this stub, so Name only labels a promise.
    /// </summary>
    public abstract class PromiseBase : IPromiseInfo, IRejectable {
        static int lastId;
        public int Id { get; } = Interlocked.Increment(ref lastId);
        public string Name { get; protected set; }
        public PromiseState CurState { get; private set; }
        protected Exception error;
        List<Action> onSettled = new List<Action>();
        List<Action<float>> onProgress = new List<Action<float>>();

        internal bool Pending => CurState == PromiseState.Pending;

        /// <summary>
        /// Resolving or rejecting a promise that has already settled throws
        /// InvalidOperationException in this stub, where RSG throws its own PromiseStateException.
        /// </summary>
        protected void CheckPending() {
            if (!Pending) throw new InvalidOperationException("Promise " + Id + " is already " + CurState);
        }

        protected void Settle(PromiseState state) {
            CheckPending();
            CurState = state;
            var list = onSettled;
            onSettled = null;
            onProgress.Clear();
            foreach (var a in list) a();
        }

        public void Reject(Exception ex) {
            CheckPending();
            error = ex;
            Settle(PromiseState.Rejected);
        }

        /// <summary>
        /// Progress reported after settling is dropped silently here, whereas RSG throws a
        /// PromiseStateException for it.
        /// </summary>
        public void ReportProgress(float progress) {
            if (Pending) foreach (var h in onProgress.ToArray()) h(progress);
        }

        protected void OnSettled(Action a) {
            if (Pending) onSettled.Add(a); else a();
        }

        protected void AddProgress(Action<float> h) {
            if (Pending && h != null) onProgress.Add(h);
        }

        // Runs body; an exception it throws rejects target (or goes on up when target has settled).
        protected static void Guard(PromiseBase target, Action body) {
            try { body(); }
            catch (Exception e) {
                if (!target.Pending) throw;
                target.Reject(e);
            }
        }

        protected static void Follow(IPromise p, Promise r) {
            p.Progress(r.ReportProgress);
            p.Then(r.Resolve, r.Reject);
        }

        protected static void Follow<C>(IPromise<C> p, Promise<C> r) {
            p.Progress(r.ReportProgress);
            p.Then(r.Resolve, r.Reject);
        }

        // Both kinds of promise: onComplete runs however this one settles.
        public IPromise ContinueWith(Func<IPromise> onComplete) {
            var r = new Promise();
            OnSettled(() => Guard(r, () => Follow(onComplete(), r)));
            return r;
        }
    }

    public class Promise<PromisedT> : PromiseBase, IPromise<PromisedT>, IPendingPromise<PromisedT> {
        PromisedT value;

        public Promise() { }

        public Promise(Action<Action<PromisedT>, Action<Exception>> resolver) {
            Guard(this, () => resolver(Resolve, Reject));
        }

        public static IPromise<PromisedT> Resolved(PromisedT value) {
            var p = new Promise<PromisedT>();
            p.Resolve(value);
            return p;
        }

        public static IPromise<PromisedT> Rejected(Exception ex) {
            var p = new Promise<PromisedT>();
            p.Reject(ex);
            return p;
        }

        // Resolves with every value, in order, once all have resolved; rejects with the first error.
        public static IPromise<IEnumerable<PromisedT>> All(IEnumerable<IPromise<PromisedT>> promises) {
            // Unlike RSG's All, which reports the average progress of its inputs on the promise it
            // returns, this one passes no progress on.
            var list = promises.ToList();
            var r = new Promise<IEnumerable<PromisedT>>();
            var values = new PromisedT[list.Count];
            int left = list.Count;
            if (left == 0) r.Resolve(values);
            for (int i = 0; i < list.Count; i++) {
                int k = i;
                list[i].Then(v => {
                    values[k] = v;
                    if (--left == 0 && r.Pending) r.Resolve(values);
                }, e => { if (r.Pending) r.Reject(e); });
            }
            return r;
        }

        public static IPromise<IEnumerable<PromisedT>> All(params IPromise<PromisedT>[] promises) => All((IEnumerable<IPromise<PromisedT>>)promises);

        // Settles as the first of the promises settles.
        public static IPromise<PromisedT> Race(IEnumerable<IPromise<PromisedT>> promises) {
            var r = new Promise<PromisedT>();
            var list = promises.ToList();
            // With no promises this stub returns an already rejected promise, whereas RSG's Race
            // throws InvalidOperationException at the call.
            if (list.Count == 0) r.Reject(new InvalidOperationException("Race needs at least one promise"));
            foreach (var p in list) p.Then(v => { if (r.Pending) r.Resolve(v); }, e => { if (r.Pending) r.Reject(e); });
            return r;
        }

        public static IPromise<PromisedT> Race(params IPromise<PromisedT>[] promises) => Race((IEnumerable<IPromise<PromisedT>>)promises);

        public void Resolve(PromisedT v) {
            CheckPending();
            value = v;
            Settle(PromiseState.Resolved);
        }

        void Subscribe(Action<PromisedT> ok, Action<Exception> fail) {
            OnSettled(() => { if (CurState == PromiseState.Resolved) ok(value); else fail(error); });
        }

        public IPromise<PromisedT> WithName(string name) {
            Name = name;
            return this;
        }

        public void Done(Action<PromisedT> onResolved, Action<Exception> onRejected) => Then(onResolved, onRejected).Done();

        public void Done(Action<PromisedT> onResolved) => Then(onResolved).Done();

        public void Done() => Subscribe(v => { }, Promise.PropagateUnhandledException);

        public IPromise Catch(Action<Exception> onRejected) {
            var r = new Promise();
            Subscribe(v => r.Resolve(), e => Promise.Handle(r, e, onRejected));
            return r;
        }

        public IPromise<PromisedT> Catch(Func<Exception, PromisedT> onRejected) {
            var r = new Promise<PromisedT>();
            Subscribe(r.Resolve, e => Guard(r, () => r.Resolve(onRejected(e))));
            return r;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved) => Then(onResolved, null, null);

        public IPromise Then(Func<PromisedT, IPromise> onResolved) => Then(onResolved, null, null);

        public IPromise Then(Action<PromisedT> onResolved) => Then(onResolved, null, null);

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved, Func<Exception, IPromise<ConvertedT>> onRejected) => Then(onResolved, onRejected, null);

        public IPromise Then(Func<PromisedT, IPromise> onResolved, Action<Exception> onRejected) => Then(onResolved, onRejected, null);

        public IPromise Then(Action<PromisedT> onResolved, Action<Exception> onRejected) => Then(onResolved, onRejected, null);

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved, Func<Exception, IPromise<ConvertedT>> onRejected, Action<float> onProgress) {
            AddProgress(onProgress);
            var r = new Promise<ConvertedT>();
            Subscribe(v => Guard(r, () => Follow(onResolved(v), r)),
                e => Guard(r, () => { if (onRejected == null) r.Reject(e); else Follow(onRejected(e), r); }));
            return r;
        }

        public IPromise Then(Func<PromisedT, IPromise> onResolved, Action<Exception> onRejected, Action<float> onProgress) {
            AddProgress(onProgress);
            var r = new Promise();
            Subscribe(v => Guard(r, () => Follow(onResolved(v), r)), e => Promise.Handle(r, e, onRejected));
            return r;
        }

        public IPromise Then(Action<PromisedT> onResolved, Action<Exception> onRejected, Action<float> onProgress) {
            AddProgress(onProgress);
            var r = new Promise();
            Subscribe(v => Guard(r, () => { onResolved?.Invoke(v); r.Resolve(); }), e => Promise.Handle(r, e, onRejected));
            return r;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, ConvertedT> transform) {
            var r = new Promise<ConvertedT>();
            Subscribe(v => Guard(r, () => r.Resolve(transform(v))), r.Reject);
            return r;
        }

        public IPromise<IEnumerable<ConvertedT>> ThenAll<ConvertedT>(Func<PromisedT, IEnumerable<IPromise<ConvertedT>>> chain) =>
            Then<IEnumerable<ConvertedT>>(v => Promise<ConvertedT>.All(chain(v)));

        public IPromise ThenAll(Func<PromisedT, IEnumerable<IPromise>> chain) => Then(v => Promise.All(chain(v)));

        public IPromise<ConvertedT> ThenRace<ConvertedT>(Func<PromisedT, IEnumerable<IPromise<ConvertedT>>> chain) =>
            Then<ConvertedT>(v => Promise<ConvertedT>.Race(chain(v)));

        public IPromise ThenRace(Func<PromisedT, IEnumerable<IPromise>> chain) => Then(v => Promise.Race(chain(v)));

        public IPromise<PromisedT> Finally(Action onComplete) {
            var r = new Promise<PromisedT>();
            Subscribe(v => Guard(r, () => { onComplete(); r.Resolve(v); }), e => Guard(r, () => { onComplete(); r.Reject(e); }));
            return r;
        }

        public IPromise<ConvertedT> ContinueWith<ConvertedT>(Func<IPromise<ConvertedT>> onComplete) {
            var r = new Promise<ConvertedT>();
            OnSettled(() => Guard(r, () => Follow(onComplete(), r)));
            return r;
        }

        public IPromise<PromisedT> Progress(Action<float> onProgress) {
            AddProgress(onProgress);
            return this;
        }
    }

    public class Promise : PromiseBase, IPromise, IPendingPromise {
        // Raised with the error of a rejected promise that ends in Done() without a rejection handler.
        public static event Action<Exception> UnhandledException;

        public Promise() { }

        public Promise(Action<Action, Action<Exception>> resolver) {
            Guard(this, () => resolver(Resolve, Reject));
        }

        /// <summary>
        /// Subscribers here receive the bare exception; RSG's UnhandledException is an
        /// EventHandler&lt;ExceptionEventArgs&gt; event that also passes the rejected promise as
        /// sender.
        /// </summary>
        internal static void PropagateUnhandledException(Exception e) => UnhandledException?.Invoke(e);

        // A rejection handled by onRejected resolves r; without a handler r is rejected too.
        internal static void Handle(Promise r, Exception e, Action<Exception> onRejected) {
            Guard(r, () => {
                if (onRejected == null) { r.Reject(e); return; }
                onRejected(e);
                r.Resolve();
            });
        }

        public static IPromise Resolved() {
            var p = new Promise();
            p.Resolve();
            return p;
        }

        public static IPromise Rejected(Exception ex) {
            var p = new Promise();
            p.Reject(ex);
            return p;
        }

        /// <summary>
        /// This All also reports no progress, unlike RSG's, which averages the progress of its
        /// inputs.
        /// </summary>
        public static IPromise All(IEnumerable<IPromise> promises) =>
            Promise<int>.All(promises.Select(p => p.Then(() => Promise<int>.Resolved(0)))).Then(v => { });

        public static IPromise All(params IPromise[] promises) => All((IEnumerable<IPromise>)promises);

        public static IPromise Race(IEnumerable<IPromise> promises) =>
            Promise<int>.Race(promises.Select(p => p.Then(() => Promise<int>.Resolved(0)))).Then(v => { });

        public static IPromise Race(params IPromise[] promises) => Race((IEnumerable<IPromise>)promises);

        public void Resolve() => Settle(PromiseState.Resolved);

        void Subscribe(Action ok, Action<Exception> fail) {
            OnSettled(() => { if (CurState == PromiseState.Resolved) ok(); else fail(error); });
        }

        public IPromise WithName(string name) {
            Name = name;
            return this;
        }

        public void Done(Action onResolved, Action<Exception> onRejected) => Then(onResolved, onRejected).Done();

        public void Done(Action onResolved) => Then(onResolved).Done();

        public void Done() => Subscribe(() => { }, PropagateUnhandledException);

        public IPromise Catch(Action<Exception> onRejected) {
            var r = new Promise();
            Subscribe(r.Resolve, e => Handle(r, e, onRejected));
            return r;
        }

        public IPromise Then(Action onResolved) => Then(onResolved, null);

        public IPromise Then(Action onResolved, Action<Exception> onRejected) {
            var r = new Promise();
            Subscribe(() => Guard(r, () => { onResolved?.Invoke(); r.Resolve(); }), e => Handle(r, e, onRejected));
            return r;
        }

        public IPromise Then(Func<IPromise> onResolved) {
            var r = new Promise();
            Subscribe(() => Guard(r, () => Follow(onResolved(), r)), r.Reject);
            return r;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved) {
            var r = new Promise<ConvertedT>();
            Subscribe(() => Guard(r, () => Follow(onResolved(), r)), r.Reject);
            return r;
        }

        public IPromise ThenAll(Func<IEnumerable<IPromise>> chain) => Then(() => All(chain()));

        public IPromise ThenRace(Func<IEnumerable<IPromise>> chain) => Then(() => Race(chain()));

        public IPromise Finally(Action onComplete) {
            var r = new Promise();
            Subscribe(() => Guard(r, () => { onComplete(); r.Resolve(); }), e => Guard(r, () => { onComplete(); r.Reject(e); }));
            return r;
        }

        public IPromise Progress(Action<float> onProgress) {
            AddProgress(onProgress);
            return this;
        }
    }
}
