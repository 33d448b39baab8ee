// Stands in for Android.Widget: widgets are plain objects holding their values, and a toast is written to the console.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context)
            : base(context)
        {
        }

        public string Hint { get; set; }

        public string Text { get; set; }
    }

    public class EditText : TextView
    {
        public EditText(Context context)
            : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context)
            : base(context)
        {
        }

        // Nothing is drawn on this host.
        public void SetColorFilter(Color color)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context)
            : base(context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height)
                : base(width, height)
            {
            }
        }
    }

    public enum ToastLength
    {
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        readonly string _text;

        Toast(string text)
        {
            _text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        // The text of every toast shown so far, newest last.
        public static List<string> Shown { get; } = new List<string>();

        public void Show()
        {
            lock (Shown)
            {
                Shown.Add(_text);
            }

            Console.WriteLine($"Toast: {_text}");
        }
    }
}
