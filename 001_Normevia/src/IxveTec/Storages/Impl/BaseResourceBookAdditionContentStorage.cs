/*
 * Serves two built-in text assets, a loader script and a not-found page, keyed by name, as bytes,
 * size, stream, text or an existence flag. Every public method goes through FindItemByKey, which
 * UTF-8 encodes the resource string again on each call. An unknown key yields null bytes, which
 * the other methods turn into empty results. XFAdditionContentStorageImpl adds nothing and only
 * exposes the base class as IBookAdditionContentStorage.
 */
using IxveTec;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxveTec.Storages.Impl
{
    public abstract class BaseResourceBookAdditionContentStorage 
    {
        /// <summary>
        /// Values are factories, so nothing is encoded until a key is asked for.
        /// </summary>
        private Dictionary<string, Func<byte[]>> AssetsRegistry = new Dictionary<string, Func<byte[]>>()
        {
            { "normevia.loader.v1.js", () => Encoding.UTF8.GetBytes(Normevia.Resources.Assets.TXTNormeviaLoaderJs) },
            { "error_not_found.html", () => Encoding.UTF8.GetBytes(Normevia.Resources.Assets.TXTErrorNotFoundHtml) },
        };

        private byte[] FindItemByKey(String key)
        {
            // A null key makes the Dictionary throw ArgumentNullException rather than return null.
            if(this.AssetsRegistry.ContainsKey(key))
            {
                return this.AssetsRegistry[key].Invoke();
            }
            return null;
        }
        virtual public System.Threading.Tasks.Task<byte[]> GetItemBytesAsync(string key)
        {
            return System.Threading.Tasks.Task.FromResult( FindItemByKey(key));
        }
        virtual public System.Threading.Tasks.Task<long> GetItemSizeAsync(string key)
        {
            // Size counts UTF-8 bytes, not characters: a two-byte character such as "é" adds 2,
            // and a missing key gives 0.
            return System.Threading.Tasks.Task.FromResult((long)(FindItemByKey(key) ?? new byte[0]).Count());
        }
        virtual public System.Threading.Tasks.Task<System.IO.Stream> GetItemStreamAsync(string key)
        {
            // A missing key gives a readable stream of length 0, not null.
            return System.Threading.Tasks.Task.FromResult((System.IO.Stream)new System.IO.MemoryStream(FindItemByKey(key) ?? new byte[0]));
        }
        virtual public System.Threading.Tasks.Task<string> GetItemTextAsync(string key)
        {
            return System.Threading.Tasks.Task.FromResult(Encoding.UTF8.GetString(FindItemByKey(key)??new byte[0]));
        }
        virtual public System.Threading.Tasks.Task<bool> IsItemExistsAsync(string key)
        {
            // This is the only call that tells a missing key apart from an empty asset.
            return System.Threading.Tasks.Task.FromResult(FindItemByKey(key) != null);
        }
    }
    class XFAdditionContentStorageImpl : BaseResourceBookAdditionContentStorage, IBookAdditionContentStorage
    {
    }
}
