// Stands in for Android.Net.Uri: keeps the text of the URI; only file: URIs lead to a file here.
using System.IO;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _text;

        Uri(string text)
        {
            _text = text;
        }

        // The file behind a file: URI; there are no content providers on this host.
        internal string LocalPath
        {
            get
            {
                var uri = new System.Uri(_text);

                if (!uri.IsFile)
                {
                    throw new FileNotFoundException($"No content provider for {_text}");
                }

                return uri.LocalPath;
            }
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
