// Part of the device stand-in (see Program.cs): what a platform does with the app's pages. It
// shows the visible page as text, numbers everything that can be used, turns typed commands into
// the taps and keystrokes Xamarin.Forms takes from a platform, answers the page's dialogs, and
// sends appearing and disappearing as the visible page changes. It walks Xamarin.Forms elements
// generically and holds no logic of the app.
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CynoRex.Device;

public sealed class Screen : IDisposable
{
    private readonly List<object> _pendingDialogs = new();
    private readonly List<string> _toasts = new();
    private readonly Dictionary<int, object> _numbered = new();
    private List<Page> _visiblePages = new();
    private readonly QrCodeScanner _scanner;

    public Screen(QrCodeScanner scanner)
    {
        _scanner = scanner;
        // Page dialogs arrive through the same MessagingCenter signals that Xamarin.Forms' Android
        // platform subscribes to. Here they are not shown as native dialogs: they wait in this
        // list, oldest first, until an answer command settles them one at a time.
        MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, a) => _pendingDialogs.Add(a));
        MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (_, a) => _pendingDialogs.Add(a));
        MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (_, a) => _pendingDialogs.Add(a));
        UserDialogs.ToastShown += OnToast;
    }

    private void OnToast(ToastConfig toast) => _toasts.Add(toast.Message);

    public void Dispose()
    {
        UserDialogs.ToastShown -= OnToast;
        MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
        MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
    }

    private static Page MainPage => Application.Current?.MainPage;

    public bool IsWaitingForUser => _pendingDialogs.Count > 0 || _scanner.IsScanning;

    /// <summary>
    /// As a platform does when it shows pages: every page the app holds is platform-enabled, and
    /// the pages that stopped or started being visible get disappearing and appearing.
    /// Returns true when the visible pages changed.
    /// </summary>
    public bool UpdateVisiblePages()
    {
        // On a real platform, IsPlatformEnabled is set when a renderer attaches to a page. Here
        // every page reachable from MainPage is marked on each update, whether it has been shown
        // or not.
        foreach (var page in AllPages(MainPage))
            page.IsPlatformEnabled = true;
        var visible = new List<Page>();
        for (var page = MainPage; page != null; page = CurrentChild(page))
            visible.Add(page);
        if (visible.SequenceEqual(_visiblePages))
            return false;
        foreach (var page in Enumerable.Reverse(_visiblePages).Where(p => !visible.Contains(p)))
            page.SendDisappearing();
        var shown = _visiblePages;
        _visiblePages = visible;
        foreach (var page in visible.Where(p => !shown.Contains(p)))
            page.SendAppearing();
        return true;
    }

    private static Page CurrentChild(Page page) => page switch
    {
        _ when page.Navigation.ModalStack.Count > 0 && page == MainPage => page.Navigation.ModalStack[^1],
        NavigationPage navigationPage => navigationPage.CurrentPage,
        TabbedPage tabbedPage => tabbedPage.CurrentPage,
        _ => null
    };

    private static IEnumerable<Page> AllPages(Page page)
    {
        if (page == null)
            yield break;
        yield return page;
        var children = page switch
        {
            NavigationPage navigationPage => navigationPage.Navigation.NavigationStack,
            TabbedPage tabbedPage => tabbedPage.Children,
            _ => (IEnumerable<Page>) Array.Empty<Page>()
        };
        foreach (var child in children.Concat(page == MainPage ? page.Navigation.ModalStack : Array.Empty<Page>()))
        foreach (var descendant in AllPages(child))
            yield return descendant;
    }

    public string Render()
    {
        _numbered.Clear();
        var lines = new List<string>();
        var innermost = _visiblePages.LastOrDefault();
        lines.Add($"==== {innermost?.Title} ====");
        var toolbar = _visiblePages.SelectMany(p => p.ToolbarItems).Distinct().ToList();
        if (toolbar.Count > 0)
            lines.Add("toolbar: " + string.Join("  ", toolbar.Select(t => $"[{Number(t)}] {t.Text}")));
        foreach (var tabbedPage in _visiblePages.OfType<TabbedPage>())
            lines.Add("tabs: " + string.Join("  ", tabbedPage.Children.Select((c, i) =>
                $"{(c == tabbedPage.CurrentPage ? "*" : "")}[tab {i}] {c.Title}")));
        if (innermost is ContentPage contentPage)
            Walk(contentPage.Content, lines, "");
        if (UserDialogs.LoadingText != null)
            lines.Add($"(loading: {UserDialogs.LoadingText})");
        // Each toast appears once, on the next render, whatever its Duration. Acr.UserDialogs
        // instead keeps a toast on screen for that time.
        lines.AddRange(_toasts.Select(t => $"(toast: {t})"));
        _toasts.Clear();
        if (_scanner.IsScanning)
            lines.Add($"[QR scanner] type: scan TEXT{(_scanner.GetBackupAction() != null ? $", or manual ({_scanner.GetBackupActionString()})" : "")}");
        lines.AddRange(_pendingDialogs.Select(DescribeDialog));
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }

    private int Number(object usable)
    {
        var number = _numbered.Count + 1;
        _numbered[number] = usable;
        return number;
    }

    private void Walk(Element element, List<string> lines, string indent)
    {
        if (element is VisualElement { IsVisible: false })
            return;
        // Only the cases listed here are printed. Views such as Editor, Image or CheckBox print
        // nothing and get no number, while a real platform draws them.
        switch (element)
        {
            case Label label:
                var text = label.FormattedText?.ToString() ?? label.Text;
                if (!string.IsNullOrWhiteSpace(text))
                    lines.Add(indent + text);
                break;
            case Entry entry:
                lines.Add($"{indent}[{Number(entry)}] entry \"{entry.Placeholder}\": {entry.Text}");
                break;
            case SearchBar searchBar:
                lines.Add($"{indent}[{Number(searchBar)}] search \"{searchBar.Placeholder}\": {searchBar.Text}");
                break;
            case Picker picker:
                var items = picker.Items.Select((item, i) => $"{(i == picker.SelectedIndex ? "*" : "")}{i}:{item}");
                lines.Add($"{indent}[{Number(picker)}] picker \"{picker.Title}\": {string.Join(" | ", items)}");
                break;
            case Switch toggle:
                lines.Add($"{indent}[{Number(toggle)}] switch {(toggle.IsToggled ? "on" : "off")}");
                break;
            case Button button:
                lines.Add($"{indent}[{Number(button)}] button \"{button.Text}\"{(button.IsEnabled ? "" : " (disabled)")}");
                break;
            case ActivityIndicator { IsRunning: true }:
                lines.Add(indent + "(busy)");
                break;
            case ListView listView:
                WalkList(listView, lines, indent);
                break;
            case ContentView contentView:
                Walk(contentView.Content, lines, indent);
                break;
            case ScrollView scrollView:
                Walk(scrollView.Content, lines, indent);
                break;
            case Layout<View> layout:
                foreach (var child in layout.Children)
                    Walk(child, lines, indent);
                break;
        }
    }

    private void WalkList(ListView listView, List<string> lines, string indent)
    {
        var number = Number(listView);
        lines.Add($"{indent}[{number}] list{(listView.IsRefreshing ? " (refreshing)" : "")}:");
        var row = 0;
        foreach (var (header, cells) in Groups(listView))
        {
            if (header != null)
                lines.Add($"{indent}  -- {CellText(header)} --");
            foreach (var cell in cells)
                lines.Add($"{indent}  ({row++}) {CellText(cell)}");
        }
    }

    private static IEnumerable<(Cell header, List<Cell> cells)> Groups(ListView listView)
    {
        if (!listView.IsGroupingEnabled)
        {
            yield return (null, listView.TemplatedItems.ToList());
            yield break;
        }
        for (var g = 0; g < listView.TemplatedItems.Count; g++)
        {
            var group = ((ITemplatedItemsList<Cell>) listView.TemplatedItems).GetGroup(g);
            yield return (group.HeaderContent, group.ToList());
        }
    }

    /// <summary>
    /// A row as one line; what can be used in it (a switch, a button) keeps its number.
    /// </summary>
    private string CellText(Cell cell)
    {
        var texts = new List<string>();
        switch (cell)
        {
            case TextCell textCell:
                texts.Add(textCell.Text);
                texts.Add(textCell.Detail);
                break;
            case ViewCell viewCell:
                var lines = new List<string>();
                Walk(viewCell.View, lines, "");
                texts.AddRange(lines);
                break;
        }
        return string.Join(" | ", texts.Where(t => !string.IsNullOrWhiteSpace(t)));
    }

    private static string DescribeDialog(object dialog) => dialog switch
    {
        AlertArguments a => $"<<alert>> {a.Title}: {a.Message}  answer: {string.Join(" / ", new[] { a.Accept, a.Cancel }.Where(b => b != null))}",
        ActionSheetArguments s => $"<<choose>> {s.Title}: {string.Join(" | ", new[] { s.Destruction }.Concat(s.Buttons).Append(s.Cancel).Where(b => b != null))}",
        PromptArguments p => $"<<prompt>> {p.Title}: {p.Message} \"{p.Placeholder}\"  answer: TEXT or cancel",
        _ => dialog.ToString()
    };

    /// <summary>
    /// Carries out one typed command; returns false for quit.
    /// </summary>
    public bool Execute(string line)
    {
        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return true;
        var rest = line.Trim().Length > parts[0].Length ? line.Trim()[parts[0].Length..].Trim() : "";
        switch (parts[0])
        {
            case "quit":
                return false;
            case "type" when parts.Length >= 2:
                var typed = parts.Length == 3 ? parts[2] : "";
                switch (Target(parts[1]))
                {
                    case Entry entry: entry.Text = typed; break;
                    case SearchBar searchBar: searchBar.Text = typed; break;
                    default: Console.WriteLine("!! not an entry"); break;
                }
                break;
            case "tap" when parts.Length >= 2:
                switch (Target(parts[1]))
                {
                    case Button { IsEnabled: true } button: button.SendClicked(); break;
                    case SearchBar searchBar: searchBar.OnSearchButtonPressed(); break;
                    case Entry entry: entry.SendCompleted(); break;
                    default: Console.WriteLine("!! nothing to tap there"); break;
                }
                break;
            case "pick" when parts.Length == 3 && Target(parts[1]) is Picker picker:
                picker.SelectedIndex = int.Parse(parts[2]);
                break;
            case "toggle" when parts.Length >= 2 && Target(parts[1]) is Switch toggle:
                toggle.IsToggled = !toggle.IsToggled;
                break;
            case "row" when parts.Length == 3 && Target(parts[1]) is ListView listView:
                TapRow(listView, int.Parse(parts[2]));
                break;
            case "pull" when parts.Length >= 2 && Target(parts[1]) is ListView { IsPullToRefreshEnabled: true } pulled:
                // As the finger pulling the list down: the renderer starts the refresh.
                ((IListViewController) pulled).SendRefreshing();
                break;
            case "tab" when parts.Length >= 2 && _visiblePages.OfType<TabbedPage>().LastOrDefault() is { } tabbedPage:
                tabbedPage.CurrentPage = tabbedPage.Children[int.Parse(parts[1])];
                break;
            case "tool" when parts.Length >= 2 && Target(parts[1]) is ToolbarItem toolbarItem:
                ((IMenuItemController) toolbarItem).Activate();
                break;
            case "back" when _scanner.IsScanning:
                // As Android's back key on the scanner activity: it closes, the page stays.
                _scanner.Close();
                break;
            case "back":
                // As Android's back key: the page handles it, or the navigation pops.
                MainPage?.SendBackButtonPressed();
                break;
            case "answer" when _pendingDialogs.Count > 0:
                Answer(_pendingDialogs[0], rest);
                _pendingDialogs.RemoveAt(0);
                break;
            case "scan" when _scanner.IsScanning:
                _scanner.Scan(rest);
                break;
            case "manual" when _scanner.IsScanning:
                _scanner.Manual();
                break;
            default:
                Console.WriteLine("!! commands: type N TEXT, tap N, pick N INDEX, toggle N, row N K, pull N, tab N, tool N, back, answer X, scan TEXT, manual, quit");
                break;
        }
        return true;
    }

    private object Target(string number) =>
        int.TryParse(number, out var n) && _numbered.TryGetValue(n, out var target) ? target : null;

    private static void TapRow(ListView listView, int row)
    {
        var groupIndex = 0;
        foreach (var (_, cells) in Groups(listView))
        {
            if (row < cells.Count)
            {
                if (listView.IsGroupingEnabled)
                    listView.NotifyRowTapped(groupIndex, row, cells[row]);
                else
                    listView.NotifyRowTapped(row, cells[row]);
                return;
            }
            row -= cells.Count;
            groupIndex++;
        }
        Console.WriteLine("!! no such row");
    }

    private static void Answer(object dialog, string answer)
    {
        var cancel = answer.Equals("cancel", StringComparison.OrdinalIgnoreCase);
        switch (dialog)
        {
            case AlertArguments alert:
                // Any text other than cancel or the alert's own Cancel label gives true. An
                // Android alert offers only its buttons to press.
                alert.SetResult(!cancel && !answer.Equals(alert.Cancel, StringComparison.OrdinalIgnoreCase));
                break;
            case ActionSheetArguments sheet:
                // The typed text is passed through even when it matches no button. A native action
                // sheet can only return one of its button labels.
                sheet.SetResult(cancel ? sheet.Cancel : answer);
                break;
            case PromptArguments prompt:
                // Typing cancel gives null, as dismissing a prompt does. Any other text, even
                // empty, becomes the entered value.
                prompt.SetResult(cancel ? null : answer);
                break;
        }
    }
}
