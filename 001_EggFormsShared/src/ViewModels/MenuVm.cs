using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Egg.Forms.Shared.DataModels;

namespace Egg.Forms.Shared.ViewModels
{
    /// <summary>
    /// A MenuPage's options and title, read again from their resolvers on each Reset, so a menu
    /// shows the state of the moment it appears.
    /// </summary>
    public class MenuVm : INotifyPropertyChanged
    {
        private readonly Func<Task<IEnumerable<MenuDto>>> _optionsResolver;
        private readonly Func<string> _titleResolver;

        public MenuVm(Func<IEnumerable<MenuDto>> optionsResolver, Func<string> titleResolver)
            : this(() => Task.FromResult(optionsResolver()), titleResolver)
        {
        }

        public MenuVm(Func<Task<IEnumerable<MenuDto>>> optionsResolver, Func<string> titleResolver)
        {
            _optionsResolver = optionsResolver;
            _titleResolver = titleResolver;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The options whose ShouldShow is true, in the resolver's order.
        /// </summary>
        public ObservableCollection<MenuDto> Options { get; } = new ObservableCollection<MenuDto>();

        private string _title;
        public string Title
        {
            get => _title;
            private set
            {
                _title = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Title)));
            }
        }

        public async Task Reset()
        {
            Title = _titleResolver();
            var options = await _optionsResolver();
            Options.Clear();
            foreach (var option in options?.Where(o => o.ShouldShow) ?? Enumerable.Empty<MenuDto>())
                Options.Add(option);
        }
    }
}
