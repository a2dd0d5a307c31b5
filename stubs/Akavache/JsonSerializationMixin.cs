// Stand-in for the akavache package: the object methods on IBlobCache (GetObject, InsertObject,
// GetAndFetchLatest), values kept as JSON (Newtonsoft.Json).
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Akavache
{
    public static class JsonSerializationMixin
    {
        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            string json;
            try
            {
                json = JsonConvert.SerializeObject(value);
            }
            catch (Exception ex)
            {
                return Observable.Throw<Unit>(ex);
            }
            return blobCache.Insert(key, json, absoluteExpiration);
        }

        /// <summary>The stored object; a missing key ends the observable with KeyNotFoundException.</summary>
        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key)
        {
            return blobCache.Get(key).Select(json => JsonConvert.DeserializeObject<T>(json));
        }

        /// <summary>Emits the cached value first (when there is one), then calls fetchFunc, stores its result
        /// and emits it. fetchPredicate (given when the cached value was stored) can skip the fetch;
        /// cacheValidationPredicate decides whether a fetched value is stored. A fetch error ends the
        /// observable with that error, after removing the cached value if shouldInvalidateOnError.</summary>
        public static IObservable<T> GetAndFetchLatest<T>(this IBlobCache blobCache, string key, Func<Task<T>> fetchFunc,
            Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null,
            bool shouldInvalidateOnError = false, Func<T, bool> cacheValidationPredicate = null)
        {
            return Observable.Create<T>(async observer =>
            {
                var createdAt = await blobCache.GetCreatedAt(key);
                if (createdAt != null)
                {
                    T cached;
                    try
                    {
                        cached = await blobCache.GetObject<T>(key);
                    }
                    catch (Exception ex)
                    {
                        observer.OnError(ex);
                        return;
                    }
                    observer.OnNext(cached);
                    if (fetchPredicate != null && !fetchPredicate(createdAt.Value))
                    {
                        observer.OnCompleted();
                        return;
                    }
                }

                T fresh;
                try
                {
                    fresh = await fetchFunc();
                }
                catch (Exception ex)
                {
                    if (shouldInvalidateOnError)
                        await blobCache.Invalidate(key);
                    observer.OnError(ex);
                    return;
                }
                if (cacheValidationPredicate == null || cacheValidationPredicate(fresh))
                    await blobCache.InsertObject(key, fresh, absoluteExpiration);
                observer.OnNext(fresh);
                observer.OnCompleted();
            });
        }
    }
}
