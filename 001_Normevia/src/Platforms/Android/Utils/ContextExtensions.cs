/*
 * Gives any Android Context shortcuts to the global TinyIoC container; the context itself plays no
 * part in resolving or registering. Other helpers start book indexing and copy or delete
 * content-provider files. The copy helper makes sure the target folder exists, removes any old
 * target file, and then streams the content URI's input into a new file.
 */
using Android.Content;
using IxveTec.Services.Background;
using System.IO;
using TinyIoC;

namespace Normevia.Platforms.Android.Utils;

public static class ContextExtensions
{
    public static T Resolve<T>(this Context context) where T : class
    {
        return TinyIoCContainer.Current.Resolve<T>();
    }

    public static TinyIoCContainer.RegisterOptions Register<RegisterType, RegisterImplementation>(this Context context)
        where RegisterType : class
        where RegisterImplementation : class, RegisterType
    {
        return TinyIoCContainer.Current.Register<RegisterType, RegisterImplementation>();
    }

    public static TinyIoCContainer.RegisterOptions Register<RegisterType>(this Context context, RegisterType instance)
        where RegisterType : class
    {
        return TinyIoCContainer.Current.Register(instance);
    }

    public static void StartIndexationService(this Context activity, bool forceRefresh = false)
    {
        var indexer = activity.Resolve<BookIndexerBackgroundServiceHandler>();
        indexer.Start(forceRefresh);
    }

    public static void CopyContentFileToLocation(this Context activity, string contentUrl, string targetUrl)
    {
        // The parent folder is taken from the target path; for example, /data/books/a.epub gives
        // /data/books.
        var folderUrl = Path.GetDirectoryName(targetUrl);

        if (!Directory.Exists(folderUrl))
        {
            Directory.CreateDirectory(folderUrl);
        }

        if (File.Exists(targetUrl))
        {
            // Deleting first stops a shorter copy from keeping trailing bytes of an older, longer
            // file, which OpenOrCreate alone would leave in place.
            File.Delete(targetUrl);
        }

        using (var f = File.Open(targetUrl, FileMode.OpenOrCreate))
        {
            using (var s = activity.ContentResolver.OpenInputStream(global::Android.Net.Uri.Parse(contentUrl)))
            {
                s.CopyTo(f);
            }
        }
    }

    public static void DeleteContentFile(this Context activity, string contentUrl)
    {
        var contentUri = global::Android.Net.Uri.Parse(contentUrl);
        activity.ContentResolver.Delete(contentUri, null);
    }
}
