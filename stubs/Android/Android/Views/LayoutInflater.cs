// Stands in for Android.Views.LayoutInflater: builds views from the app's Resources/layout/*.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidStandIn;

namespace Android.Views
{
    /// <summary>Each element becomes the stand-in view type of its name's last segment
    /// (androidx.recyclerview.widget.RecyclerView: RecyclerView); an element with no such type becomes a
    /// plain ViewGroup.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly Dictionary<string, Type> ViewTypes = typeof(View).Assembly.GetTypes()
            .Where(t => t.IsPublic && !t.IsAbstract && typeof(View).IsAssignableFrom(t))
            .ToDictionary(t => t.Name);

        private readonly Context _context;

        private LayoutInflater(Context context)
        {
            _context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = resource == Android.Resource.Layout.SimpleListItemChecked
                ? new CheckedTextView(_context, null)
                : Create(Res.Xml(resource));
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private View Create(XElement element)
        {
            string name = element.Name.LocalName;
            Type type = ViewTypes.GetValueOrDefault(name.Substring(name.LastIndexOf('.') + 1), typeof(ViewGroup));
            View view;
            try
            {
                view = (View)Activator.CreateInstance(type, _context, new XmlAttributes(element));
            }
            catch (TargetInvocationException exc)
            {
                // A constructor's own exception is rethrown as it is, where Android wraps
                // inflation failures in InflateException.
                throw exc.InnerException;
            }
            if (view is ViewGroup group)
            {
                foreach (XElement child in element.Elements())
                {
                    group.AddView(Create(child));
                }
            }
            return view;
        }

        private sealed class XmlAttributes : IAttributeSet
        {
            private readonly XElement _element;

            public XmlAttributes(XElement element)
            {
                _element = element;
            }

            public string GetAttributeValue(string namespaceURI, string name) => (string)_element.Attribute(XName.Get(name, namespaceURI ?? string.Empty));
        }
    }
}
