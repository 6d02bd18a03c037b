// Stand-in for UniRx (Reactive Extensions for Unity): Observable.Timer, Subscribe,
// ObserveEveryValueChanged, AddTo and ObservableWWW.Post, run on simulated frames by a MainThreadDispatcher object.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        // Emits 0 once, on the first frame whose Time.time reaches subscribe time + dueTime.
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return new TimerObservable((float)dueTime.TotalSeconds);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError = null)
        {
            return source.Subscribe(new ActionObserver<T>(onNext, onError));
        }

        // Gives the current value at once, then each change, checked every frame.
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(
            this TSource source, Func<TSource, TProperty> propertySelector) where TSource : class
        {
            return new EveryValueChangedObservable<TSource, TProperty>(source, propertySelector);
        }
    }

    public static class DisposableExtensions
    {
        // Disposes the subscription when the GameObject is destroyed.
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            UniRx.Triggers.ObservableDestroyTrigger trigger = gameObject.GetComponent<UniRx.Triggers.ObservableDestroyTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<UniRx.Triggers.ObservableDestroyTrigger>();
            }
            trigger.Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (gameObjectComponent == null)
            {
                disposable.Dispose();
                return disposable;
            }
            return AddTo(disposable, gameObjectComponent.gameObject);
        }
    }

    // Runs the timers and the per-frame watchers. Made on first need, kept across scene loads;
    // destroying its GameObject drops everything still pending.
    public class MainThreadDispatcher : MonoBehaviour
    {
        private static MainThreadDispatcher instance;
        private readonly List<Work> works = new List<Work>();

        internal abstract class Work
        {
            public bool disposed;
            // Returns true when the work is finished.
            public abstract bool Run();
        }

        internal static void Add(Work work)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("MainThreadDispatcher");
                instance = go.AddComponent<MainThreadDispatcher>();
                DontDestroyOnLoad(go);
            }
            instance.works.Add(work);
        }

        private void Update()
        {
            // Works added while running wait for the next frame.
            Work[] current = works.ToArray();
            foreach (Work work in current)
            {
                bool done = true;
                if (!work.disposed)
                {
                    try
                    {
                        done = work.Run();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.GetType().Name + ": " + e.Message);
                    }
                }
                if (done || work.disposed)
                {
                    works.Remove(work);
                }
            }
        }

        private void OnDestroy()
        {
            works.Clear();
            if (instance == this)
            {
                instance = null;
            }
        }
    }

    internal class ActionObserver<T> : IObserver<T>
    {
        private readonly Action<T> onNext;
        private readonly Action<Exception> onError;

        public ActionObserver(Action<T> onNext, Action<Exception> onError)
        {
            this.onNext = onNext;
            this.onError = onError;
        }

        public void OnNext(T value) { onNext(value); }
        public void OnError(Exception error)
        {
            if (onError == null) throw error;
            onError(error);
        }
        public void OnCompleted() { }
    }

    internal class WorkDisposable : IDisposable
    {
        private readonly MainThreadDispatcher.Work work;

        public WorkDisposable(MainThreadDispatcher.Work work)
        {
            this.work = work;
        }

        public void Dispose() { work.disposed = true; }
    }

    internal class TimerObservable : IObservable<long>
    {
        private readonly float dueSeconds;

        public TimerObservable(float dueSeconds)
        {
            this.dueSeconds = dueSeconds;
        }

        public IDisposable Subscribe(IObserver<long> observer)
        {
            TimerWork work = new TimerWork { observer = observer, dueTime = Time.time + dueSeconds };
            MainThreadDispatcher.Add(work);
            return new WorkDisposable(work);
        }

        private class TimerWork : MainThreadDispatcher.Work
        {
            public IObserver<long> observer;
            public float dueTime;

            public override bool Run()
            {
                // The tolerance absorbs the rounding of the summed frame times, as the player does.
                if (Time.time + 1e-4f < dueTime)
                {
                    return false;
                }
                observer.OnNext(0);
                observer.OnCompleted();
                return true;
            }
        }
    }

    internal class EveryValueChangedObservable<TSource, TProperty> : IObservable<TProperty> where TSource : class
    {
        private readonly TSource source;
        private readonly Func<TSource, TProperty> selector;

        public EveryValueChangedObservable(TSource source, Func<TSource, TProperty> selector)
        {
            this.source = source;
            this.selector = selector;
        }

        public IDisposable Subscribe(IObserver<TProperty> observer)
        {
            TProperty first = selector(source);
            WatchWork work = new WatchWork { owner = this, observer = observer, last = first };
            observer.OnNext(first);
            MainThreadDispatcher.Add(work);
            return new WorkDisposable(work);
        }

        private class WatchWork : MainThreadDispatcher.Work
        {
            public EveryValueChangedObservable<TSource, TProperty> owner;
            public IObserver<TProperty> observer;
            public TProperty last;

            /// <summary>
            /// Run always returns false, so a watch never finishes by itself: it stops only when
            /// disposed, when the selector throws or when the dispatcher is destroyed. UniRx
            /// instead completes the stream once a watched UnityEngine.Object source is destroyed;
            /// this stub checks no destruction and keeps calling the selector.
            /// </summary>
            public override bool Run()
            {
                TProperty value = owner.selector(owner.source);
                if (!EqualityComparer<TProperty>.Default.Equals(value, last))
                {
                    last = value;
                    observer.OnNext(value);
                }
                return false;
            }
        }
    }

    // POST to a server: the answer's text, or a failure or error status as OnError, on the next frame's
    // dispatch, which waits for it (at most 15 s of real time), as a server on this machine answers within a frame.
    public static class ObservableWWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        public static IObservable<string> Post(string url, byte[] postData, Dictionary<string, string> headers)
        {
            return new PostObservable(url, postData, headers);
        }

        private class PostObservable : IObservable<string>
        {
            private readonly string url;
            private readonly byte[] postData;
            private readonly Dictionary<string, string> headers;

            public PostObservable(string url, byte[] postData, Dictionary<string, string> headers)
            {
                this.url = url;
                this.postData = postData;
                this.headers = headers;
            }

            public IDisposable Subscribe(IObserver<string> observer)
            {
                ByteArrayContent content = new ByteArrayContent(postData);
                foreach (KeyValuePair<string, string> header in headers)
                {
                    content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                PostWork work = new PostWork { observer = observer, answer = Send(url, content) };
                MainThreadDispatcher.Add(work);
                return new WorkDisposable(work);
            }

            private static async Task<string> Send(string url, ByteArrayContent content)
            {
                HttpResponseMessage response = await client.PostAsync(url, content);
                string text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception((int)response.StatusCode + " " + response.ReasonPhrase + " " + text);
                }
                return text;
            }
        }

        private class PostWork : MainThreadDispatcher.Work
        {
            public IObserver<string> observer;
            public Task<string> answer;

            public override bool Run()
            {
                try
                {
                    // This blocks the whole frame until the request settles. In UniRx, frames keep
                    // running while the request is in flight.
                    answer.Wait();
                }
                catch (AggregateException)
                {
                }
                if (answer.IsFaulted)
                {
                    // A refused status gives OnError a plain Exception carrying the status code,
                    // reason phrase and body, and a transport failure passes on HttpClient's own
                    // exception. UniRx reports a failed request as a WWWErrorException.
                    observer.OnError(answer.Exception.InnerException);
                    return true;
                }
                observer.OnNext(answer.Result);
                observer.OnCompleted();
                return true;
            }
        }
    }
}

namespace UniRx.Triggers
{
    // Added to a GameObject by AddTo: disposes what was added when the GameObject is destroyed.
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        private readonly List<IDisposable> disposables = new List<IDisposable>();

        internal void Add(IDisposable disposable)
        {
            disposables.Add(disposable);
        }

        private void OnDestroy()
        {
            foreach (IDisposable disposable in disposables.ToArray())
            {
                disposable.Dispose();
            }
            disposables.Clear();
        }
    }
}
