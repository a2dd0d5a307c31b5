// Stand-in for the NugetNavigation package: the navigation calls the app's view models make.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NugetNavigation
{
    public interface INavigationService
    {
        /// <summary>Shows the view of the view model: the first page becomes the root, later ones
        /// are pushed on the current navigation stack.</summary>
        Task NavigateToAsync(Type viewModel);
        Task NavigateToAsync(Type viewModel, INavigationParameters parameters);
        /// <summary>NewPage makes the page the new root; Modal and Remove open it modally.</summary>
        Task NavigateToAsync(Type viewModel, PageMode pageMode);
        /// <summary>First type: the MainPage (a flyout); second: its Detail inside a
        /// CustomNavigationPage; the rest are pushed on that stack. All get the same parameters.</summary>
        Task NavigateToAsync(List<Type> viewModels);
        Task NavigateToAsync(List<Type> viewModels, INavigationParameters parameters);
        Task NavigateToAsync<TViewModel>(INavigationParameters parameters);
        /// <summary>Shows the page TView with the view model TViewModel.</summary>
        Task NavigateToAsync<TView, TViewModel>(INavigationParameters parameters);

        Task NavigateBackAsync();
        /// <summary>Closes the top page; the page revealed gets the parameters as a return.</summary>
        Task NavigateBackAsync(INavigationParameters parameters);
        Task NavigateBackAsync(PageMode pageMode);
        Task NavigateBackAsync(INavigationParameters parameters, PageMode pageMode);
        /// <summary>Closes every modal and every page above the root of the current stack.</summary>
        Task NavigateBackToMainPageAsync();

        /// <summary>Pushes the view model's page, then removes the <paramref name="removePages"/>
        /// pages under it.</summary>
        Task NavigateToAsyncWithPage(Type viewModel, INavigationParameters parameters, int removePages);
        /// <summary>Pushes the view model's page in place of the current page.</summary>
        Task NavigateToAsyncWithPage(Type viewModel, INavigationParameters parameters);
        /// <summary>Goes back <paramref name="backPages"/> pages; the page revealed gets the
        /// parameters as a return.</summary>
        Task NavigateToAsyncWithPage(INavigationParameters parameters, int backPages);

        /// <summary>The view model type with this simple name; when several namespaces hold one,
        /// the one nearest the caller's namespace.</summary>
        Type StrClassViewModelByType(string simpleClassName);
    }
}
