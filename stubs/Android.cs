// Stand-in for Android as Xamarin shows it to C# (the terminal's operating system): only the types and
// members that the plug-in and the example use. URIs are really built and parsed, and file:// URIs really opened.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Android.OS
{
    /// <summary>
    /// An object that can be put in an intent.
    /// </summary>
    public interface IParcelable
    {
    }

    /// <summary>
    /// The extras of an intent, by key.
    /// </summary>
    public class Bundle
    {
        internal readonly Dictionary<string, IParcelable> values = new Dictionary<string, IParcelable>();

        public IParcelable GetParcelable(string key)
        {
            return values.TryGetValue(key, out IParcelable value) ? value : null;
        }
    }

    /// <summary>
    /// An open file, handed out by the content resolver.
    /// </summary>
    public class ParcelFileDescriptor : IDisposable
    {
        internal ParcelFileDescriptor(Stream stream)
        {
            FileDescriptor = new Java.IO.FileDescriptor(stream);
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }

        public void Dispose()
        {
            FileDescriptor.stream.Dispose();
        }
    }
}

namespace Android.Net
{
    /// <summary>
    /// An immutable URI.
    /// </summary>
    public class Uri : Android.OS.IParcelable
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return text;
        }

        /// <summary>
        /// Builds a URI: scheme, then //authority if set, then the percent-encoded query.
        /// </summary>
        public class Builder
        {
            private string scheme;
            private string authority;
            private readonly List<string> query = new List<string>();

            public Builder Scheme(string scheme)
            {
                this.scheme = scheme;
                return this;
            }

            public Builder Authority(string authority)
            {
                this.authority = authority;
                return this;
            }

            public Builder AppendQueryParameter(string key, string value)
            {
                query.Add(System.Uri.EscapeDataString(key) + "=" + System.Uri.EscapeDataString(value));
                return this;
            }

            public Uri Build()
            {
                return new Uri(ToString());
            }

            public override string ToString()
            {
                string built = scheme + ":";
                if (authority != null)
                {
                    built += "//" + authority;
                }
                if (query.Any())
                {
                    built += "?" + string.Join("&", query);
                }
                return built;
            }
        }
    }
}

namespace Android.Content
{
    using Android.OS;
    using Uri = Android.Net.Uri;

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000,
        NewTask = 0x10000000
    }

    /// <summary>
    /// A message to start an activity, or its reply.
    /// </summary>
    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action, Uri data)
        {
            Action = action;
            Data = data;
        }

        public string Action { get; }
        public Uri Data { get; }
        public ActivityFlags Flags { get; private set; }

        /// <summary>
        /// Null until an extra is put.
        /// </summary>
        public Bundle Extras { get; private set; }

        /// <summary>
        /// Replaces the flags.
        /// </summary>
        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        /// <summary>
        /// Adds to the flags.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            Extras ??= new Bundle();
            Extras.values[name] = value;
            return this;
        }
    }

    /// <summary>
    /// The application's environment.
    /// </summary>
    public class Context
    {
        public ContentResolver ContentResolver { get; } = new ContentResolver();
    }

    /// <summary>
    /// Opens the content that a URI points at.
    /// </summary>
    public class ContentResolver
    {
        /// <summary>
        /// Opens the file of a file:// URI for reading.
        /// </summary>
        public ParcelFileDescriptor OpenFileDescriptor(Uri uri, string mode)
        {
            System.Uri fileUri = new System.Uri(uri.ToString());
            if (!fileUri.IsFile)
            {
                throw new FileNotFoundException("No content provider: " + uri);
            }
            return new ParcelFileDescriptor(File.OpenRead(fileUri.LocalPath));
        }
    }
}

namespace Java.IO
{
    public class FileDescriptor
    {
        internal readonly Stream stream;

        internal FileDescriptor(Stream stream)
        {
            this.stream = stream;
        }
    }

    public class FileInputStream
    {
        private readonly Stream stream;

        public FileInputStream(FileDescriptor fd)
        {
            stream = fd.stream;
        }

        /// <summary>
        /// The bytes left to read.
        /// </summary>
        public int Available()
        {
            return (int)(stream.Length - stream.Position);
        }

        /// <summary>
        /// Reads up to b.Length bytes; -1 at the end of the file.
        /// </summary>
        public int Read(byte[] b)
        {
            if (b.Length == 0)
            {
                return 0;
            }
            int read = stream.Read(b, 0, b.Length);
            return read == 0 ? -1 : read;
        }
    }
}

namespace Java.Lang
{
    /// <summary>
    /// Base of C# classes that Java calls back.
    /// </summary>
    public class Object
    {
    }
}
