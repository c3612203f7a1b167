// Stand-in for the RSG promise library (C-Sharp-Promise): promises that settle once, run their handlers in order on the
// settling call, chain, pass a rejection on to the next Catch, and turn an exception thrown in a handler into a rejection.
using System;
using System.Collections.Generic;

namespace RSG
{
    public class Promise<T> : IPromise<T>
    {
        private enum State
        {
            Pending,
            Resolved,
            Rejected
        }

        private State _state = State.Pending;
        private T _value;
        private Exception _error;
        private List<Action> _waiting = new List<Action>();

        public Promise()
        {
        }

        /// <summary>
        /// Hands the resolve and reject callbacks to resolver; a throw from resolver rejects the promise.
        /// </summary>
        public Promise(Action<Action<T>, Action<Exception>> resolver)
        {
            try
            {
                resolver(Resolve, Reject);
            }
            catch (Exception ex)
            {
                Reject(ex);
            }
        }

        public static IPromise<T> Resolved(T value)
        {
            var promise = new Promise<T>();
            promise.Resolve(value);
            return promise;
        }

        public static IPromise<T> Rejected(Exception ex)
        {
            var promise = new Promise<T>();
            promise.Reject(ex);
            return promise;
        }

        /// <summary>
        /// Resolves with all the values, in the order given, once every promise has resolved; rejects with the first rejection.
        /// </summary>
        public static IPromise<IEnumerable<T>> All(params IPromise<T>[] promises)
        {
            var all = new Promise<IEnumerable<T>>();
            var values = new T[promises.Length];
            int left = promises.Length;
            bool rejected = false;
            if (left == 0)
            {
                all.Resolve(values);
            }
            for (int i = 0; i < promises.Length; i++)
            {
                int index = i;
                promises[i]
                    .Then(value =>
                    {
                        values[index] = value;
                        if (--left == 0)
                        {
                            all.Resolve(values);
                        }
                    })
                    .Catch(ex =>
                    {
                        if (!rejected)
                        {
                            rejected = true;
                            all.Reject(ex);
                        }
                    });
            }
            return all;
        }

        public void Resolve(T value)
        {
            Settle(State.Resolved, value, null);
        }

        public void Reject(Exception ex)
        {
            Settle(State.Rejected, default(T), ex ?? new ArgumentNullException("ex"));
        }

        public IPromise<T> Then(Action<T> onResolved)
        {
            var next = new Promise<T>();
            Settled(value =>
            {
                onResolved(value);
                next.Resolve(value);
            }, next.Reject, next.Reject);
            return next;
        }

        public IPromise Then(Func<T, IPromise> onResolved)
        {
            var next = new Promise();
            Settled(value => Promise.Follow(onResolved(value), next), next.Reject, next.Reject);
            return next;
        }

        public IPromise<TConverted> Then<TConverted>(Func<T, IPromise<TConverted>> onResolved)
        {
            var next = new Promise<TConverted>();
            Settled(value => onResolved(value).Then(next.Resolve).Catch(next.Reject), next.Reject, next.Reject);
            return next;
        }

        public IPromise<TConverted> Then<TConverted>(Func<T, TConverted> onResolved)
        {
            var next = new Promise<TConverted>();
            Settled(value => next.Resolve(onResolved(value)), next.Reject, next.Reject);
            return next;
        }

        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var next = new Promise<T>();
            Settled(next.Resolve, ex =>
            {
                onRejected(ex);
                next.Resolve(default(T));
            }, next.Reject);
            return next;
        }

        /// <summary>
        /// Runs onResolved or onRejected once this promise settles (at once if it has); an exception from either goes to onThrown.
        /// </summary>
        internal void Settled(Action<T> onResolved, Action<Exception> onRejected, Action<Exception> onThrown)
        {
            Action run = () =>
            {
                try
                {
                    if (_state == State.Resolved)
                    {
                        onResolved(_value);
                    }
                    else
                    {
                        onRejected(_error);
                    }
                }
                catch (Exception ex)
                {
                    onThrown(ex);
                }
            };

            if (_state == State.Pending)
            {
                _waiting.Add(run);
            }
            else
            {
                run();
            }
        }

        private void Settle(State state, T value, Exception error)
        {
            if (_state != State.Pending)
            {
                // Settling twice throws InvalidOperationException here, where the RSG library
                // throws its own PromiseStateException; either way a second Resolve or Reject on a
                // settled promise fails.
                throw new InvalidOperationException("The promise is already " + _state.ToString().ToLower());
            }

            _state = state;
            _value = value;
            _error = error;

            var waiting = _waiting;
            _waiting = null;
            foreach (var run in waiting)
            {
                run();
            }
        }
    }

    /// <summary>
    /// A promise without a value: a promise of object that resolves with null.
    /// </summary>
    public class Promise : IPromise
    {
        private readonly Promise<object> _inner = new Promise<object>();

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception ex)
        {
            var promise = new Promise();
            promise.Reject(ex);
            return promise;
        }

        public void Resolve()
        {
            _inner.Resolve(null);
        }

        public void Reject(Exception ex)
        {
            _inner.Reject(ex);
        }

        public IPromise Then(Action onResolved)
        {
            var next = new Promise();
            _inner.Settled(unused =>
            {
                onResolved();
                next.Resolve();
            }, next.Reject, next.Reject);
            return next;
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var next = new Promise();
            _inner.Settled(unused => Follow(onResolved(), next), next.Reject, next.Reject);
            return next;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var next = new Promise();
            _inner.Settled(unused => next.Resolve(), ex =>
            {
                onRejected(ex);
                next.Resolve();
            }, next.Reject);
            return next;
        }

        public IPromise Finally(Func<Exception, IPromise> onSettled)
        {
            var next = new Promise();
            _inner.Settled(unused => Follow(onSettled(null), next), ex => Follow(onSettled(ex), next), next.Reject);
            return next;
        }

        /// <summary>
        /// Settles next as promise settles.
        /// </summary>
        internal static void Follow(IPromise promise, Promise next)
        {
            promise.Then(next.Resolve).Catch(next.Reject);
        }
    }
}
