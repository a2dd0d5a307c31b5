// Stand-in for the phone's screen: instead of drawing the page on top, it lists in tree order what
// a user would read on it (the title, tabs, toolbar, each visible text, list rows, toasts,
// snackbars, dialogs and another app on top; a tappable image as [its source's name], a web page or
// video as its address; on request each text's colour) and
// remembers what a tap on each would do (Android's click and touch handling).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeviceStandIn
{
    /// <summary>One text on the screen: what it says, how it shows, what a tap does, the field it names.</summary>
    sealed class Part
    {
        public string Text;
        public string Shown;
        public Action Tap;
        public Action Hold;
        public VisualElement Field;
        public string Colour;
    }

    sealed class ScreenModel
    {
        public readonly List<List<Part>> Lines = new();
        public Dialog Dialog;
        public IEnumerable<Part> Parts => Lines.SelectMany(l => l);

        public override string ToString() => ToString(false);

        /// <summary>The screen as text; with colours, each text that has a colour of its own is followed by "(in COLOUR)".</summary>
        public string ToString(bool colours)
        {
            var text = new StringBuilder();
            foreach (var line in Lines)
            {
                // "tabs:" and "toolbar:" head their line; the texts of a line are split by " | ".
                bool headed = line.Count > 1 && line[0].Text == null && line[0].Shown.EndsWith(":");
                string Shown(Part p) => colours && p.Colour != null ? p.Shown + " (in " + p.Colour + ")" : p.Shown;
                text.AppendLine(headed
                    ? line[0].Shown + " " + string.Join(" | ", line.Skip(1).Select(Shown))
                    : string.Join(" | ", line.Select(Shown)));
            }
            return text.ToString();
        }
    }

    static class Screen
    {
        // Rows of CollectionViews and CarouselViews, made from the template once per item and kept.
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> rows = new();

        public static ScreenModel Build(Phone phone, Page top, IReadOnlyList<Dialog> dialogs, IEnumerable<string> loadings, IEnumerable<string> toasts,
            IEnumerable<PushNotifyLocal.Plugin.Abstractions.Snackbar> snackbars)
        {
            var model = new ScreenModel();
            if (phone.Closed)
            {
                Add(model.Lines, "(the app is closed)");
                return model;
            }
            var chain = new List<Page>();
            // A presented flyout puts only its flyout page in the chain, so the detail page under
            // it lists nothing, though on an Android phone the flyout opens over the detail and
            // leaves part of it in view.
            for (var page = top; page != null; page = Inner(page, true)) chain.Add(page);
            if (chain.Count > 0)
            {
                var leaf = chain[^1];
                var title = chain.AsEnumerable().Reverse().Select(p => p.Title).FirstOrDefault(t => !string.IsNullOrEmpty(t));
                Action titleTap = null;
                if (string.IsNullOrEmpty(title) && NavigationPage.GetTitleView(leaf) is View titleView)
                {
                    // A page without a title shows its title view's texts in the title bar.
                    var texts = new List<List<Part>>();
                    Walk(titleView, null, texts, null, leaf);
                    title = string.Join(" ", texts.SelectMany(l => l).Select(p => p.Text ?? p.Shown));
                    // A tap on the title bar does what a tap on its title view does.
                    titleTap = texts.SelectMany(l => l).FirstOrDefault(p => p.Tap != null)?.Tap;
                }
                model.Lines.Add(new List<Part> { new Part { Text = titleTap == null ? null : title, Shown = "# " + (title ?? ""), Tap = titleTap } });
                foreach (var page in chain)
                {
                    if (page is FlyoutPage flyout && !flyout.IsPresented)
                        model.Lines.Add(new List<Part> { new Part { Text = "☰", Shown = "[☰]", Tap = () => flyout.IsPresented = true } });
                    if (page is TabbedPage tabs)
                    {
                        model.Lines.Add(tabs.Children.Select(child => new Part
                        {
                            Text = child.Title,
                            Shown = child == tabs.CurrentPage ? "<" + child.Title + ">" : child.Title,
                            Tap = () => tabs.CurrentPage = child,
                        }).ToList());
                        model.Lines[^1].Insert(0, new Part { Shown = "tabs:" });
                    }
                }
                var toolbar = chain.SelectMany(p => p.ToolbarItems).Select(item =>
                {
                    var text = !string.IsNullOrEmpty(item.Text) ? item.Text : (item.IconImageSource as FileImageSource)?.File ?? "";
                    return new Part { Text = text, Shown = "[" + text + "]", Tap = () => ((IMenuItemController)item).Activate() };
                }).Concat(chain.SelectMany(IconSlots)).ToList();
                if (toolbar.Count > 0)
                {
                    toolbar.Insert(0, new Part { Shown = "toolbar:" });
                    model.Lines.Add(toolbar);
                }
                foreach (var search in chain.Select(SearchField).Where(f => f != null))
                    Field(model.Lines, null, search, search.Placeholder, search.Text, null);
                Walk(leaf is ContentPage content ? content.Content : leaf, null, model.Lines, null, leaf);
                if (chain.Any(p => p.IsBusy)) Add(model.Lines, "(loading)");
            }
            foreach (var loading in loadings) Add(model.Lines, "(loading" + (string.IsNullOrEmpty(loading) ? "" : ": " + loading) + ")");
            foreach (var toast in toasts) Add(model.Lines, "(toast: " + toast + ")");
            foreach (var bar in snackbars)
            {
                var text = bar.Title + ": " + bar.Body;
                model.Lines.Add(new List<Part> { new Part { Text = text, Shown = "(snackbar: " + text + ")", Tap = bar.Tap } });
            }
            foreach (var dialog in dialogs)
            {
                Add(model.Lines, "== " + dialog.Kind + (string.IsNullOrEmpty(dialog.Title) ? "" : ": " + dialog.Title) + " ==");
                if (!string.IsNullOrEmpty(dialog.Message)) Add(model.Lines, dialog.Message);
                if (dialog.Kind == "prompt") Add(model.Lines, "{" + (dialog.Placeholder ?? "") + ": " + dialog.Text + "}");
                if (dialog.Buttons.Count == 0) continue; // another app on top: back, or a touch on the app, leaves it
                if (dialog == dialogs[^1])
                    model.Lines.Add(dialog.Buttons.Select(b => new Part { Text = b.Text, Shown = "[" + b.Text + "]", Tap = b.Answer }).ToList());
                else
                    Add(model.Lines, string.Join(" ", dialog.Buttons.Select(b => "[" + b.Text + "]")));
            }
            model.Dialog = dialogs.Count > 0 ? dialogs[^1] : null;
            return model;
        }

        /// <summary>The page inside a container page that shows (on screen) or is alive (for appearing).</summary>
        public static Page Inner(Page page, bool onScreen) => page switch
        {
            FlyoutPage f => onScreen && f.IsPresented ? f.Flyout : f.Detail,
            NavigationPage n => n.CurrentPage,
            TabbedPage t => t.CurrentPage,
            CarouselPage c => c.CurrentPage,
            _ => null,
        };

        /// <summary>
        /// The app's search pages (AppDashBoard.Controls.SearchPage) put up to three icon buttons in the
        /// toolbar (its Android renderer): IconToolbarN with the command ToolbarN; the first also raises
        /// the page's TappedToolbar1.
        /// </summary>
        static IEnumerable<Part> IconSlots(Page page)
        {
            var type = page.GetType();
            for (int n = 1; n <= 3; n++)
            {
                var icon = Property(type, "IconToolbar" + n);
                var command = Property(type, "Toolbar" + n);
                if (icon == null || command == null || page.GetValue(icon) is not string file || string.IsNullOrEmpty(file)) continue;
                var raise = n == 1 ? type.GetMethod("TappedToolbar1Invoke") : null;
                yield return new Part
                {
                    Text = file, Shown = "[" + file + "]",
                    Tap = () => { (page.GetValue(command) as System.Windows.Input.ICommand)?.Execute(null); raise?.Invoke(page, null); },
                };
            }
        }

        // The search box that the search pages' Android renderer puts in the toolbar while IsSearch is on:
        // a search sets SearchText and runs SearchCommand with the text.
        static readonly ConditionalWeakTable<Page, SearchBar> searchBoxes = new();
        static SearchBar SearchField(Page page)
        {
            var type = page.GetType();
            BindableProperty on = Property(type, "IsSearch"), text = Property(type, "SearchText"), command = Property(type, "SearchCommand");
            if (on == null || text == null || command == null || !(bool)page.GetValue(on)) return null;
            var box = searchBoxes.GetValue(page, _ =>
            {
                var bar = new SearchBar();
                bar.SearchButtonPressed += (_, _) =>
                {
                    page.SetValue(text, bar.Text);
                    (page.GetValue(command) as System.Windows.Input.ICommand)?.Execute(bar.Text);
                };
                return bar;
            });
            box.Placeholder = page.GetValue(Property(type, "SearchPlaceHolderText")) as string;
            return box;
        }

        /// <summary>The last list on the page that shows rows: the one a finger scrolls.</summary>
        public static ItemsView ScrolledCollection(Page top) => Shown<ItemsView>(top).LastOrDefault(i => i.ItemsSource?.Cast<object>().Any() == true);
        public static ListView ScrolledList(Page top) => Shown<ListView>(top).LastOrDefault(l => l.TemplatedItems.Count > 0);

        static IEnumerable<T> Shown<T>(Page top) where T : VisualElement
        {
            var leaf = top;
            while (Inner(leaf, true) is Page inner) leaf = inner;
            return Visible(leaf).OfType<T>();
        }

        static IEnumerable<Element> Visible(Element element) =>
            element is VisualElement { IsVisible: false } ? Enumerable.Empty<Element>()
                : new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Visible));

        /// <summary>The first carousel on the page (a view with items shown one at a time at its Position), its position property and item count.</summary>
        public static (BindableObject View, BindableProperty Position, int Count) Carousel(Page top)
        {
            foreach (var view in Shown<View>(top))
            {
                BindableProperty position = Property(view.GetType(), "Position"), items = Property(view.GetType(), "ItemsSource");
                if (position != null && items != null && view.GetValue(items) is IEnumerable source)
                    return (view, position, source.Cast<object>().Count());
            }
            return default;
        }

        /// <summary>The first list on the page that a finger can pull down to refresh.</summary>
        public static ListView Pullable(Page top)
        {
            var leaf = top;
            while (Inner(leaf, true) is Page inner) leaf = inner;
            return Lists(leaf).FirstOrDefault(l => l.IsVisible && l.IsEnabled && l.IsPullToRefreshEnabled);
        }

        static IEnumerable<ListView> Lists(Element element) =>
            (element is ListView list ? new[] { list } : Enumerable.Empty<ListView>())
                .Concat(((IElementController)element).LogicalChildren.SelectMany(Lists));

        static BindableProperty Property(Type type, string name) =>
            type.GetField(name + "Property", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;

        // The app's TappedAndLongTappedEffect: its attached TappedCommand runs on a tap (its Android effect).
        static Type effect;
        static (BindableProperty Command, BindableProperty Parameter) EffectTap()
        {
            effect ??= AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("AppDashBoard.Effects.TappedAndLongTappedEffect")).FirstOrDefault(t => t != null);
            return effect == null ? default : (Property(effect, "TappedCommand"), Property(effect, "TappedCommandParameter"));
        }

        // Its attached Command runs on a long press; while a view's children are walked, this is the innermost one's.
        static Action hold;
        static Action Holds(View view)
        {
            EffectTap();
            var command = effect == null ? null : Property(effect, "Command");
            if (command == null || view.GetValue(command) is not System.Windows.Input.ICommand held) return null;
            var parameter = Property(effect, "CommandParameter");
            return () => held.Execute(view.GetValue(parameter));
        }

        // Whether a view being walked, or one around it, has a tap of its own (not a list row's).
        static bool gesture;

        static void Add(List<List<Part>> lines, string text) => lines.Add(new List<Part> { new Part { Shown = text } });

        static void Emit(List<List<Part>> lines, List<Part> row, Part part)
        {
            part.Hold ??= hold;
            if (row != null) row.Add(part);
            else lines.Add(new List<Part> { part });
        }

        static Action Taps(View view, Action outer)
        {
            // Every tap recognizer fires on a single tap, whatever its NumberOfTapsRequired,
            // whereas Android waits for that many taps before firing it.
            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            var (command, parameter) = EffectTap();
            if (command != null && view.GetValue(command) is System.Windows.Input.ICommand tapped)
                return () => { foreach (var tap in taps) tap.SendTapped(view); tapped.Execute(view.GetValue(parameter)); };
            if (taps.Count == 0) return outer;
            return () => { foreach (var tap in taps) tap.SendTapped(view); };
        }

        static void Walk(Element element, Action tap, List<List<Part>> lines, List<Part> row, Page page)
        {
            if (element == null) return;
            if (element is VisualElement visual && !visual.IsVisible) return;
            var (outerHold, outerGesture) = (hold, gesture);
            if (element is View view) { tap = Taps(view, tap); hold = Holds(view) ?? hold; gesture |= Taps(view, null) != null; }
            try { WalkElement(element, tap, lines, row, page); }
            finally { (hold, gesture) = (outerHold, outerGesture); }
        }

        static void WalkElement(Element element, Action tap, List<List<Part>> lines, List<Part> row, Page page)
        {
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrWhiteSpace(text)) Emit(lines, row, new Part { Text = text.Trim(), Shown = text.Trim(), Tap = tap, Colour = ColourName(label.TextColor) });
                    return;
                case Button button:
                    // A button with no text is left out even if it has an image, which Android
                    // would draw.
                    if (!string.IsNullOrEmpty(button.Text))
                        Emit(lines, row, new Part { Text = button.Text, Shown = "[" + button.Text + "]", Tap = button.IsEnabled ? () => ((IButtonController)button).SendClicked() : null, Colour = ColourName(button.TextColor) });
                    return;
                case ImageButton imageButton:
                    var file = SourceName(imageButton.Source);
                    if (!string.IsNullOrEmpty(file))
                        Emit(lines, row, new Part { Text = file, Shown = "[" + file + "]", Tap = imageButton.IsEnabled ? () => ((IButtonController)imageButton).SendClicked() : null });
                    return;
                case Image image:
                    // An image a finger can tap (its own tap gesture or its layout's) or press long (in a message) shows as its source's name.
                    var name = SourceName(image.Source);
                    if (!string.IsNullOrEmpty(name) && (gesture || hold != null))
                        Emit(lines, row, new Part { Text = name, Shown = "[" + name + "]", Tap = tap });
                    return;
                case Entry entry:
                    Field(lines, row, entry, entry.Placeholder, entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('•', entry.Text.Length) : entry.Text, tap);
                    return;
                case Editor editor:
                    Field(lines, row, editor, editor.Placeholder, editor.Text, tap);
                    return;
                case SearchBar search:
                    Field(lines, row, search, search.Placeholder, search.Text, tap);
                    return;
                case Picker picker:
                    var chosen = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "";
                    Field(lines, row, picker, picker.Title, chosen + " ▾", tap);
                    return;
                case DatePicker date:
                    Field(lines, row, date, null, date.Date.ToString(string.IsNullOrEmpty(date.Format) ? "d" : date.Format), tap);
                    return;
                case TimePicker time:
                    Field(lines, row, time, null, DateTime.Today.Add(time.Time).ToString(string.IsNullOrEmpty(time.Format) ? "t" : time.Format), tap);
                    return;
                case RadioButton radio:
                    // Content that is a view is listed by its ToString, not drawn as Android would
                    // draw it.
                    var content = radio.Content?.ToString();
                    if (!string.IsNullOrEmpty(content))
                        Emit(lines, row, new Part { Text = content, Shown = (radio.IsChecked ? "(•) " : "( ) ") + content, Tap = () => { radio.IsChecked = true; tap?.Invoke(); } });
                    return;
                case WebView web:
                    // The page itself is not drawn: the address it loads stands for it.
                    if (web.Source is UrlWebViewSource url) Emit(lines, row, new Part { Text = url.Url, Shown = "(web page: " + url.Url + ")", Tap = tap });
                    return;
                case Switch toggle:
                    Field(lines, row, toggle, null, toggle.IsToggled ? "on" : "off", tap);
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning) Emit(lines, row, new Part { Shown = "(loading)" });
                    return;
                case ListView list:
                    ListRows(list, tap, lines, page);
                    return;
                case ItemsView items:
                    ItemRows(items, tap, lines, page);
                    return;
                case View player when Property(player.GetType(), "Source") is { ReturnType: var type } source && type == typeof(string) && player.GetType().GetMethod("Play") != null:
                    // A video view that its renderer plays (a string Source and a Play request): the address it plays stands for it.
                    if (player.GetValue(source) is string video && !string.IsNullOrEmpty(video)) Emit(lines, row, new Part { Text = video, Shown = "(video: " + video + ")", Tap = tap });
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, tap, lines, row, page);
        }

        /// <summary>The name an image source shows by: a file's name, an address's last segment, a font glyph.</summary>
        static string SourceName(ImageSource source) => source switch
        {
            FileImageSource f => f.File,
            UriImageSource u when u.Uri != null => Uri.UnescapeDataString(u.Uri.Segments[^1]),
            FontImageSource g => g.Glyph,
            StreamImageSource => "image",
            _ => null,
        };

        // A colour's name (Yellow), or #AARRGGBB when it has none; none for the platform's default colour.
        static readonly Dictionary<Color, string> colourNames = typeof(Color).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .Where(f => f.FieldType == typeof(Color) && f.Name != nameof(Color.Default)).GroupBy(f => (Color)f.GetValue(null)).ToDictionary(g => g.Key, g => g.First().Name);
        static string ColourName(Color colour) => colour == Color.Default ? null : colourNames.TryGetValue(colour, out var name) ? name : colour.ToHex();

        static void Field(List<List<Part>> lines, List<Part> row, VisualElement field, string name, string value, Action tap) =>
            Emit(lines, row, new Part { Text = name ?? value, Shown = "{" + (string.IsNullOrEmpty(name) ? "" : name + ": ") + value + "}", Field = field, Tap = tap });

        static void Cell(Cell cell, Action tap, List<List<Part>> lines, Page page)
        {
            var row = new List<Part>();
            void Text(string t)
            {
                if (!string.IsNullOrWhiteSpace(t)) row.Add(new Part { Text = t.Trim(), Shown = t.Trim(), Tap = tap });
            }
            switch (cell)
            {
                case TextCell text: Text(text.Text); Text(text.Detail); break;
                // Only the text is listed: the switch's on or off state shows nowhere, and there
                // is no switch to tap, unlike Android's switch cell, which draws one.
                case SwitchCell toggle: Text(toggle.Text); break;
                case EntryCell entry: Text(entry.Label); Text(entry.Text ?? entry.Placeholder); break;
                case ViewCell viewCell: Walk(viewCell.View, tap, lines, row, page); break;
            }
            if (row.Count == 0) return;
            row[0] = new Part { Text = row[0].Text, Shown = "- " + row[0].Shown, Tap = row[0].Tap, Hold = row[0].Hold, Field = row[0].Field, Colour = row[0].Colour };
            lines.Add(row);
        }

        static void ListRows(ListView list, Action tap, List<List<Part>> lines, Page page)
        {
            var controller = (IListViewController)list;
            Walk(controller.HeaderElement, tap, lines, null, page);
            var items = list.TemplatedItems;
            // Every row is listed, not only those that fit on the screen, whereas Android's list
            // view makes views only for the rows in view.
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < items.Count; g++)
                {
                    var group = ((ITemplatedItemsList<Cell>)items).GetGroup(g);
                    if (group.HeaderContent != null) Cell(group.HeaderContent, tap, lines, page);
                    for (int i = 0; i < group.Count; i++)
                    {
                        var cell = group[i];
                        int gi = g, ii = i;
                        Cell(cell, () => list.NotifyRowTapped(gi, ii, cell), lines, page);
                    }
                }
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var cell = items[i];
                    int index = i;
                    Cell(cell, () => list.NotifyRowTapped(index, cell), lines, page);
                }
            }
            Walk(controller.FooterElement, tap, lines, null, page);
        }

        static void ItemRows(ItemsView items, Action tap, List<List<Part>> lines, Page page)
        {
            var structured = items as StructuredItemsView;
            HeaderOrFooter(structured?.Header, structured?.HeaderTemplate, items, tap, lines, page);
            var source = items.ItemsSource?.Cast<object>().Where(i => i != null).ToList() ?? new List<object>();
            var made = rows.GetOrCreateValue(items);
            foreach (var gone in made.Keys.Except(source).ToList()) made.Remove(gone);
            if (source.Count == 0)
                HeaderOrFooter(items.EmptyView, items.EmptyViewTemplate, items, tap, lines, page);
            if (items is CarouselView carousel && source.Count > 0)
                source = new List<object> { source[Math.Clamp(carousel.Position, 0, source.Count - 1)] };
            var grouped = items as GroupableItemsView;
            // Each item gets a row that is made once and kept, with no scrolling window, whereas
            // Android's recycler view binds only the rows in view and reuses their views.
            foreach (var item in source)
            {
                if (grouped != null && grouped.IsGrouped && item is IEnumerable group)
                {
                    Row(made, group, grouped.GroupHeaderTemplate, items, tap, lines, page);
                    foreach (var child in group.Cast<object>().Where(c => c != null))
                        Row(made, child, items.ItemTemplate, items, SelectTap(items, child, tap), lines, page);
                }
                else Row(made, item, items.ItemTemplate, items, SelectTap(items, item, tap), lines, page);
            }
            HeaderOrFooter(structured?.Footer, structured?.FooterTemplate, items, tap, lines, page);
        }

        static Action SelectTap(ItemsView items, object item, Action outer)
        {
            if (items is not SelectableItemsView selectable || selectable.SelectionMode == SelectionMode.None) return outer;
            return () =>
            {
                if (selectable.SelectionMode == SelectionMode.Single) selectable.SelectedItem = item;
                else if (selectable.SelectedItems.Contains(item)) selectable.SelectedItems.Remove(item);
                else selectable.SelectedItems.Add(item);
            };
        }

        static void Row(Dictionary<object, View> made, object item, DataTemplate template, ItemsView items, Action tap, List<List<Part>> lines, Page page)
        {
            if (template == null)
            {
                var row = new List<Part> { new Part { Text = item.ToString(), Shown = "- " + item, Tap = tap } };
                lines.Add(row);
                return;
            }
            if (!made.TryGetValue(item, out var view))
            {
                var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : template;
                var content = chosen.CreateContent();
                view = content as View ?? (content as ViewCell)?.View;
                if (view == null) return;
                view.BindingContext = item;
                items.AddLogicalChild(view);
                made[item] = view;
            }
            var parts = new List<Part>();
            Walk(view, tap, lines, parts, page);
            if (parts.Count == 0) return;
            parts[0] = new Part { Text = parts[0].Text, Shown = "- " + parts[0].Shown, Tap = parts[0].Tap, Hold = parts[0].Hold, Field = parts[0].Field, Colour = parts[0].Colour };
            lines.Add(parts);
        }

        static void HeaderOrFooter(object content, DataTemplate template, ItemsView items, Action tap, List<List<Part>> lines, Page page)
        {
            if (content == null) return;
            if (content is View view) { Walk(view, tap, lines, null, page); return; }
            if (template != null)
            {
                var made = rows.GetOrCreateValue(items);
                Row(made, content, template, items, tap, lines, page);
                return;
            }
            Add(lines, content.ToString());
        }
    }
}
