/*
 * Exposes a score as an observable stream of integers for subscribers.
 */
using System;
using UniRx;

namespace LansaNo.App.Sample
{
    public interface IObservableScore
    {
        IObservable<int> ScoreObservable();
    }
}
