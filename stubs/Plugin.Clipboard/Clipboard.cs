// Stand-in for the Xamarin.Plugins.Clipboard package: CrossClipboard.Current keeps the copied text in
// memory, as the phone's clipboard would for the running app.
using System.Threading.Tasks;
using Plugin.Clipboard.Abstractions;

namespace Plugin.Clipboard.Abstractions
{
    public interface IClipboard
    {
        void SetText(string text);

        Task<string> GetTextAsync();
    }
}

namespace Plugin.Clipboard
{
    public static class CrossClipboard
    {
        private static readonly IClipboard current = new MemoryClipboard();

        public static IClipboard Current => current;

        private sealed class MemoryClipboard : IClipboard
        {
            private volatile string text;

            public void SetText(string text) => this.text = text;

            public Task<string> GetTextAsync() => Task.FromResult(text);
        }
    }
}
