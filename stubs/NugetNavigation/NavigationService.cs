// Stand-in for the NugetNavigation package: view-model-first navigation over Xamarin.Forms.
// A view model XViewModel in N.ViewModels.M is shown by the page XView in N.Views.M (or beside it
// when its namespace has no ".ViewModels."). View models come from the Autofac container given to
// Init; pages are created with their parameterless constructors.
using Autofac;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NugetNavigation
{
    public class NavigationService : INavigationService
    {
        private static IContainer _container;
        private static Assembly _assembly;
        // The view model of each page that the service (or a TabbedPageNuget) bound.
        private static readonly ConditionalWeakTable<Page, AbstractViewModel> _viewModels = new ConditionalWeakTable<Page, AbstractViewModel>();
        private static Application _hookedApplication;
        private static bool _poppingModalByService;

        public static void Init(IContainer container, Assembly assembly)
        {
            _container = container;
            _assembly = assembly;
        }

        #region Navigation forward

        public Task NavigateToAsync(Type viewModel) => PushAsync(viewModel, null, null);

        public Task NavigateToAsync(Type viewModel, INavigationParameters parameters) => PushAsync(viewModel, null, parameters);

        public Task NavigateToAsync<TViewModel>(INavigationParameters parameters) => PushAsync(typeof(TViewModel), null, parameters);

        public Task NavigateToAsync<TView, TViewModel>(INavigationParameters parameters) => PushAsync(typeof(TViewModel), typeof(TView), parameters);

        public async Task NavigateToAsync(Type viewModel, PageMode pageMode)
        {
            var parameters = new NavigationParameters();
            var page = CreatePage(viewModel, null);
            var main = CurrentApplication().MainPage;
            if (pageMode == PageMode.NewPage || main == null)
            {
                SetMainPage(new CustomNavigationPage(page));
            }
            else
            {
                HookApplication();
                await main.Navigation.PushModalAsync(page);
            }
            await NotifyAsync(page, parameters, NavigationType.New);
        }

        public Task NavigateToAsync(List<Type> viewModels) => NavigateToAsync(viewModels, null);

        public async Task NavigateToAsync(List<Type> viewModels, INavigationParameters parameters)
        {
            parameters ??= new NavigationParameters();
            var pages = viewModels.Select(type => CreatePage(type, null)).ToList();
            if (pages.Count == 0)
            {
                return;
            }
            NavigationPage navigation;
            int pushFrom;
            if (pages[0] is FlyoutPage flyout && pages.Count > 1)
            {
                navigation = new CustomNavigationPage(pages[1]);
                flyout.Detail = navigation;
                SetMainPage(flyout);
                pushFrom = 2;
            }
            else if (pages[0] is FlyoutPage || pages[0] is NavigationPage)
            {
                SetMainPage(pages[0]);
                navigation = CurrentNavigationPage();
                pushFrom = 1;
            }
            else
            {
                navigation = new CustomNavigationPage(pages[0]);
                SetMainPage(navigation);
                pushFrom = 1;
            }
            for (int i = pushFrom; i < pages.Count; i++)
            {
                await navigation.PushAsync(pages[i], false);
            }
            foreach (var page in pages)
            {
                await NotifyAsync(page, parameters, NavigationType.New);
            }
        }

        public async Task NavigateToAsyncWithPage(Type viewModel, INavigationParameters parameters, int removePages)
        {
            parameters ??= new NavigationParameters();
            var page = CreatePage(viewModel, null);
            var navigation = await ShowAsync(page);
            if (navigation != null)
            {
                for (int i = 0; i < removePages; i++)
                {
                    var stack = navigation.Navigation.NavigationStack;
                    int below = stack.Count - 2;
                    if (below < 1)
                    {
                        break; // the root stays
                    }
                    var removed = stack[below];
                    var closed = CollectViewModels(removed);
                    navigation.Navigation.RemovePage(removed);
                    DestroyAll(closed);
                }
            }
            await NotifyAsync(page, parameters, NavigationType.New);
        }

        public Task NavigateToAsyncWithPage(Type viewModel, INavigationParameters parameters) => NavigateToAsyncWithPage(viewModel, parameters, 1);

        public Task NavigateToAsyncWithPage(INavigationParameters parameters, int backPages) => PopAsync(backPages, parameters);

        #endregion

        #region Navigation back

        public Task NavigateBackAsync() => BackAsync(null, null);

        public Task NavigateBackAsync(INavigationParameters parameters) => BackAsync(parameters, null);

        public Task NavigateBackAsync(PageMode pageMode) => BackAsync(null, pageMode);

        public Task NavigateBackAsync(INavigationParameters parameters, PageMode pageMode) => BackAsync(parameters, pageMode);

        public async Task NavigateBackToMainPageAsync()
        {
            var main = CurrentApplication().MainPage;
            if (main == null)
            {
                return;
            }
            bool closedAny = false;
            while (main.Navigation.ModalStack.Count > 0)
            {
                await PopModalAsync(main);
                closedAny = true;
            }
            var navigation = CurrentNavigationPage();
            if (navigation != null && navigation.Navigation.NavigationStack.Count > 1)
            {
                var closed = navigation.Navigation.NavigationStack.Skip(1).SelectMany(CollectViewModels).ToList();
                await WithServicePop(navigation, () => navigation.PopToRootAsync());
                DestroyAll(closed);
                closedAny = true;
            }
            if (closedAny)
            {
                await NotifyAsync(TopPage(), new NavigationParameters(), NavigationType.Back);
            }
        }

        private static async Task BackAsync(INavigationParameters parameters, PageMode? pageMode)
        {
            var main = CurrentApplication().MainPage;
            if (main == null)
            {
                return;
            }
            bool modal = pageMode == PageMode.Modal || pageMode == PageMode.Remove;
            if (modal || (pageMode == null && main.Navigation.ModalStack.Count > 0))
            {
                if (main.Navigation.ModalStack.Count == 0)
                {
                    return;
                }
                await PopModalAsync(main);
                await NotifyAsync(TopPage(), parameters ?? new NavigationParameters(), NavigationType.Back);
                return;
            }
            await PopAsync(1, parameters);
        }

        private static async Task PopAsync(int count, INavigationParameters parameters)
        {
            var navigation = CurrentNavigationPage();
            if (navigation == null)
            {
                return;
            }
            int popped = 0;
            var closed = new List<AbstractViewModel>();
            await WithServicePop(navigation, async () =>
            {
                while (popped < count && navigation.Navigation.NavigationStack.Count > 1)
                {
                    closed.AddRange(CollectViewModels(navigation.CurrentPage));
                    await navigation.PopAsync();
                    popped++;
                }
            });
            DestroyAll(closed);
            if (popped > 0)
            {
                await NotifyAsync(navigation.CurrentPage, parameters ?? new NavigationParameters(), NavigationType.Back);
            }
        }

        private static async Task PopModalAsync(Page main)
        {
            var modals = main.Navigation.ModalStack;
            var closed = CollectViewModels(modals[modals.Count - 1]);
            _poppingModalByService = true;
            try
            {
                await main.Navigation.PopModalAsync();
            }
            finally
            {
                _poppingModalByService = false;
            }
            DestroyAll(closed);
        }

        private static async Task WithServicePop(NavigationPage navigation, Func<Task> pop)
        {
            var custom = navigation as CustomNavigationPage;
            if (custom != null)
            {
                custom.PoppingByService = true;
            }
            try
            {
                await pop();
            }
            finally
            {
                if (custom != null)
                {
                    custom.PoppingByService = false;
                }
            }
        }

        /// <summary>A page popped by the back button rather than by the service.</summary>
        internal static async void OnPoppedOutside(Page popped, Page revealed)
        {
            var closed = CollectViewModels(popped);
            DestroyAll(closed);
            // A page that the app pushed itself (no view model) closes without a return.
            if (closed.Count > 0 && revealed != null)
            {
                await NotifyAsync(revealed, new NavigationParameters(), NavigationType.Back);
            }
        }

        private static async void OnModalPoppedOutside(object sender, ModalPoppedEventArgs e)
        {
            if (_poppingModalByService)
            {
                return;
            }
            var closed = CollectViewModels(e.Modal);
            DestroyAll(closed);
            var top = TopPage();
            if (closed.Count > 0 && top != null)
            {
                await NotifyAsync(top, new NavigationParameters(), NavigationType.Back);
            }
        }

        #endregion

        #region View model lookup

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Type StrClassViewModelByType(string simpleClassName)
        {
            var candidates = LoadableTypes(_assembly).Where(t => t.Name == simpleClassName).ToList();
            if (candidates.Count <= 1)
            {
                return candidates.FirstOrDefault();
            }
            string callerNamespace = new StackFrame(1).GetMethod()?.DeclaringType?.Namespace ?? "";
            return candidates.OrderByDescending(t => SharedPrefix(t.Namespace ?? "", callerNamespace)).First();
        }

        private static int SharedPrefix(string a, string b)
        {
            int i = 0;
            while (i < a.Length && i < b.Length && a[i] == b[i])
            {
                i++;
            }
            return i;
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            if (assembly == null)
            {
                return Enumerable.Empty<Type>();
            }
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private static Type FindType(string fullName, Assembly near)
        {
            return near.GetType(fullName) ?? _assembly?.GetType(fullName);
        }

        /// <summary>N.ViewModels.M.XViewModel -> N.Views.M.XView.</summary>
        private static Type ViewTypeFor(Type viewModel)
        {
            string name = viewModel.FullName.Replace(".ViewModels.", ".Views.");
            if (name.EndsWith("Model", StringComparison.Ordinal))
            {
                name = name.Substring(0, name.Length - "Model".Length);
            }
            return FindType(name, viewModel.Assembly)
                ?? throw new InvalidOperationException($"No view {name} for the view model {viewModel.FullName}.");
        }

        /// <summary>N.Views.M.XView -> N.ViewModels.M.XViewModel, or null when there is none.</summary>
        private static Type ViewModelTypeFor(Type view)
        {
            return FindType(view.FullName.Replace(".Views.", ".ViewModels.") + "Model", view.Assembly);
        }

        private static AbstractViewModel ResolveViewModel(Type viewModel)
        {
            if (_container == null)
            {
                throw new InvalidOperationException("NavigationService.Init was not called.");
            }
            return (AbstractViewModel)_container.Resolve(viewModel);
        }

        private static Page CreatePage(Type viewModel, Type view)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }
            view ??= ViewTypeFor(viewModel);
            var page = (Page)Activator.CreateInstance(view, nonPublic: true);
            var context = ResolveViewModel(viewModel);
            page.BindingContext = context;
            _viewModels.AddOrUpdate(page, context);
            return page;
        }

        /// <summary>Gives a page built by XAML (a tab) its view model by the reverse convention.</summary>
        internal static AbstractViewModel BindViewModelByConvention(Page page)
        {
            var type = ViewModelTypeFor(page.GetType());
            if (type == null)
            {
                return null;
            }
            var context = ResolveViewModel(type);
            page.BindingContext = context;
            _viewModels.AddOrUpdate(page, context);
            return context;
        }

        #endregion

        #region Pages

        private static Application CurrentApplication()
        {
            return Application.Current ?? throw new InvalidOperationException("There is no Application.Current.");
        }

        private static void HookApplication()
        {
            var application = CurrentApplication();
            if (_hookedApplication != application)
            {
                if (_hookedApplication != null)
                {
                    _hookedApplication.ModalPopped -= OnModalPoppedOutside;
                }
                _hookedApplication = application;
                application.ModalPopped += OnModalPoppedOutside;
            }
        }

        /// <summary>The navigation page that pushes go to: the flyout's Detail or the MainPage.</summary>
        private static NavigationPage CurrentNavigationPage()
        {
            var main = Application.Current?.MainPage;
            return (main is FlyoutPage flyout ? flyout.Detail : main) as NavigationPage;
        }

        /// <summary>The top modal, else the current page of the current navigation, else MainPage.</summary>
        private static Page TopPage()
        {
            var main = Application.Current?.MainPage;
            if (main == null)
            {
                return null;
            }
            var modals = main.Navigation.ModalStack;
            if (modals.Count > 0)
            {
                return modals[modals.Count - 1];
            }
            return CurrentNavigationPage()?.CurrentPage ?? main;
        }

        /// <summary>Replaces the whole page tree; the view models of the old one are destroyed.
        /// Runs synchronously, so MainPage is set before the caller's first await.</summary>
        private static void SetMainPage(Page page)
        {
            var application = CurrentApplication();
            HookApplication();
            var old = application.MainPage;
            var closed = new List<AbstractViewModel>();
            if (old != null)
            {
                closed.AddRange(old.Navigation.ModalStack.SelectMany(CollectViewModels));
                closed.AddRange(CollectViewModels(old));
            }
            application.MainPage = page;
            DestroyAll(closed);
        }

        /// <summary>Puts the page on screen: the first page becomes the root, a flyout without a
        /// Detail gets it as Detail, otherwise it is pushed. Returns the navigation page used for
        /// a push, or null.</summary>
        private static async Task<NavigationPage> ShowAsync(Page page)
        {
            var main = CurrentApplication().MainPage;
            var navigation = CurrentNavigationPage();
            if (navigation != null)
            {
                await navigation.PushAsync(page);
                return navigation;
            }
            if (main is FlyoutPage flyout)
            {
                flyout.Detail = new CustomNavigationPage(page);
            }
            else
            {
                SetMainPage(new CustomNavigationPage(page));
            }
            return null;
        }

        private static async Task PushAsync(Type viewModel, Type view, INavigationParameters parameters)
        {
            var page = CreatePage(viewModel, view);
            await ShowAsync(page);
            await NotifyAsync(page, parameters ?? new NavigationParameters(), NavigationType.New);
        }

        /// <summary>Hands the navigation to the page's view model, and for a TabbedPageNuget to its tabs.</summary>
        internal static async Task NotifyAsync(Page page, INavigationParameters parameters, NavigationType navigationType)
        {
            if (page == null)
            {
                return;
            }
            if (_viewModels.TryGetValue(page, out var context))
            {
                await context.OnNavigationAsync(parameters, navigationType);
            }
            if (page is TabbedPageNuget tabbed)
            {
                await tabbed.OnNavigatedAsync(parameters, navigationType);
            }
        }

        /// <summary>The view models of a page and of every page inside it.</summary>
        private static List<AbstractViewModel> CollectViewModels(Page page)
        {
            var found = new List<AbstractViewModel>();
            Collect(page, found);
            return found;
        }

        private static void Collect(Page page, List<AbstractViewModel> found)
        {
            if (page == null)
            {
                return;
            }
            if (_viewModels.TryGetValue(page, out var context) && !found.Contains(context))
            {
                found.Add(context);
            }
            switch (page)
            {
                case FlyoutPage flyout:
                    Collect(flyout.Flyout, found);
                    Collect(flyout.Detail, found);
                    break;
                case NavigationPage navigation:
                    foreach (var inner in navigation.Navigation.NavigationStack)
                    {
                        Collect(inner, found);
                    }
                    break;
                case TabbedPage tabbed:
                    foreach (var inner in tabbed.Children)
                    {
                        Collect(inner, found);
                    }
                    break;
            }
        }

        private static void DestroyAll(IEnumerable<AbstractViewModel> viewModels)
        {
            foreach (var context in viewModels)
            {
                context.Destroy();
            }
        }

        #endregion
    }
}
