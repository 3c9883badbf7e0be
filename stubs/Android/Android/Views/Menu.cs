// Stands in for Android.Views.IMenu and IMenuItem: menus inflated from the app's Resources/menu/*.xml.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using AndroidStandIn;

namespace Android.Views
{
    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        bool IsVisible { get; }

        IMenuItem SetVisible(bool visible);
    }

    internal sealed class Menu : IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);

        internal void Inflate(int menuRes)
        {
            foreach (XElement item in Res.Xml(menuRes).Descendants("item"))
            {
                Items.Add(new MenuItem
                {
                    ItemId = Res.Id((string)item.Attribute(XName.Get("id", Res.AndroidNs))),
                    Title = Res.Text((string)item.Attribute(XName.Get("title", Res.AndroidNs))),
                    IsVisible = (string)item.Attribute(XName.Get("visible", Res.AndroidNs)) != "false"
                });
            }
        }
    }

    internal sealed class MenuItem : IMenuItem
    {
        public int ItemId { get; set; }

        public string Title { get; set; }

        public bool IsVisible { get; set; }

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return this;
        }
    }
}
