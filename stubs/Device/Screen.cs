// Part of the phone stand-in: what the screen shows of a page, as numbered lines, and what a
// tap, typing, picking or toggling does to the numbered elements.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MiraDor.Device
{
    internal sealed class Screen
    {
        private List<Item> _items = new List<Item>();

        /// <summary>
        /// A header line with the page's type, then each visible element, numbered in tree order;
        /// a list row is one line with its texts, its inputs and buttons numbered below it.
        /// </summary>
        public string Print(Page page)
        {
            _items = new List<Item>();
            if (page != null)
            {
                Walk(page, null);
            }
            var text = new StringBuilder();
            text.AppendLine("== " + page?.GetType().Name + (page is PopupPage ? " (popup)" : ""));
            for (var i = 0; i < _items.Count; i++)
            {
                var item = _items[i];
                if (item.List != null)
                {
                    item.Text = string.Join(" | ", item.Texts);
                }
                text.AppendLine((item.InRow ? "   " : "") + (i + 1) + ". " + item.Kind + ": " + OneLine(item.Text) + item.Note);
            }
            return text.ToString();
        }

        /// <summary>By number, or the first element whose text is (else contains) the given text.</summary>
        public Element Find(string numberOrText)
        {
            if (int.TryParse(numberOrText, out var number))
            {
                return number >= 1 && number <= _items.Count ? _items[number - 1].Element : null;
            }
            var item = _items.FirstOrDefault(i => string.Equals(i.Text, numberOrText, System.StringComparison.OrdinalIgnoreCase))
                ?? _items.FirstOrDefault(i => i.Text != null && i.Text.IndexOf(numberOrText, System.StringComparison.OrdinalIgnoreCase) >= 0);
            return item?.Element;
        }

        public void Tap(Element element)
        {
            var item = _items.First(i => i.Element == element);
            if (element is Button button)
            {
                if (button.IsEnabled)
                {
                    button.SendClicked();
                }
                return;
            }
            if (item.List != null)
            {
                var tappable = ElementTree.Descendants(element).OfType<View>().FirstOrDefault(HasTap);
                SendTapped(tappable);
                item.List.NotifyRowTapped(item.Row, (Cell)element);
                return;
            }
            SendTapped(Tappable(element));
        }

        private static void SendTapped(View view)
        {
            foreach (var gesture in view?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() ?? new List<TapGestureRecognizer>())
            {
                gesture.SendTapped(view);
            }
        }

        private static bool HasTap(View view)
        {
            return view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        }

        /// <summary>The element itself or its nearest ancestor (within its page or row) with a tap gesture.</summary>
        private static View Tappable(Element element)
        {
            for (var e = element; e != null && !(e is Page) && !(e is Cell); e = e.Parent)
            {
                if (e is View view && HasTap(view))
                {
                    return view;
                }
            }
            return null;
        }

        private void Walk(Element element, Item row)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case Label label:
                    var text = label.Text ?? label.FormattedText?.ToString();
                    if (row != null)
                    {
                        row.Texts.Add(text);
                    }
                    else if (!string.IsNullOrEmpty(text))
                    {
                        Add(label, "Label", text, row);
                    }
                    break;
                case Button button:
                    Add(button, "Button", button.Text, row).Note = button.IsEnabled ? "" : " (disabled)";
                    break;
                case InputView input:
                    Add(input, input.GetType().Name + " \"" + input.Placeholder + "\"", input.Text, row);
                    break;
                case Picker picker:
                    Add(picker, "Picker \"" + picker.Title + "\"", string.Join(" | ", picker.Items.Select((s, i) => i == picker.SelectedIndex ? "[" + s + "]" : s)), row);
                    break;
                case Switch toggle:
                    Add(toggle, "Switch", toggle.IsToggled ? "on" : "off", row);
                    break;
                case Image image when row == null && Tappable(image) != null:
                    Add(image, "Image", (image.Source as FileImageSource)?.File, row);
                    break;
                case TextCell cell when row != null:
                    row.Texts.Add(cell.Text);
                    row.Texts.Add(cell.Detail);
                    break;
                case ListView list:
                    var index = 0;
                    foreach (var cell in list.TemplatedItems)
                    {
                        var item = Add(cell, "Row", null, null);
                        item.List = list;
                        item.Row = index++;
                        Walk(cell, item);
                        item.Texts.RemoveAll(string.IsNullOrEmpty);
                    }
                    return;
            }
            foreach (var child in ElementTree.Children(element))
            {
                Walk(child, row);
            }
        }

        private Item Add(Element element, string kind, string text, Item row)
        {
            var item = new Item { Element = element, Kind = kind, Text = text, InRow = row != null };
            _items.Add(item);
            return item;
        }

        private static string OneLine(string text)
        {
            return (text ?? "").Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
        }

        private sealed class Item
        {
            public Element Element;
            public string Kind;
            public string Text;
            public string Note = "";
            public bool InRow;
            public ListView List;
            public int Row;
            public readonly List<string> Texts = new List<string>();
        }
    }
}
