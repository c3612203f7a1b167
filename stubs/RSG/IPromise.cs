// Stand-in for the RSG promise library (C-Sharp-Promise): the promise interfaces, with the members the game calls.
using System;

namespace RSG
{
    /// <summary>
    /// A promise of completion without a value.
    /// </summary>
    public interface IPromise
    {
        IPromise Then(Action onResolved);

        IPromise Then(Func<IPromise> onResolved);

        /// <summary>
        /// Handles a rejection; the promise returned resolves once it is handled.
        /// </summary>
        IPromise Catch(Action<Exception> onRejected);

        /// <summary>
        /// Runs once this promise settles, with null on success or the rejection; the promise returned follows the one it gives.
        /// </summary>
        IPromise Finally(Func<Exception, IPromise> onSettled);
    }

    /// <summary>
    /// A promise of a value of type T.
    /// </summary>
    public interface IPromise<T>
    {
        /// <summary>
        /// Runs on resolve and passes the same value on.
        /// </summary>
        IPromise<T> Then(Action<T> onResolved);

        IPromise Then(Func<T, IPromise> onResolved);

        IPromise<TConverted> Then<TConverted>(Func<T, IPromise<TConverted>> onResolved);

        IPromise<TConverted> Then<TConverted>(Func<T, TConverted> onResolved);

        /// <summary>
        /// Handles a rejection; the promise returned resolves (with the default value) once it is handled.
        /// </summary>
        IPromise<T> Catch(Action<Exception> onRejected);
    }
}
