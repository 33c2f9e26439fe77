using BelriDex.Shared;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Sotsera.Blazor.Toaster;
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace BelriDex.Client.Services;

/// <summary>
/// Base service class.
/// </summary>
public class BaseService
{
    /// <summary>
    /// The injected NavigationManager.
    /// </summary>
    private NavigationManager _navigationManager;

    /// <summary>
    /// Resolves API error codes to user-facing text; an unknown code comes back as the code itself,
    /// per IStringLocalizer behaviour.
    /// </summary>
    private IStringLocalizer<Global> _localizer;

    /// <summary>
    /// The injected ApiClient.
    /// </summary>
    protected IBelriDexApiClient Api;

    /// <summary>
    /// The injected logger.
    /// </summary>
    protected ILogger Logger;

    /// <summary>
    /// The injected toaster.
    /// </summary>
    protected IToaster Toaster;

    /// <summary>
    /// The Ctor of BaseService.
    /// </summary>
    /// <param name="navigationManager">The injected NavigationManager.</param>
    /// <param name="api">The injected ApiClient.</param>
    /// <param name="logger">The injected logger.</param>
    /// <param name="toaster">the injected Toaster.</param>
    /// <param name="localizer">The injected localizer.</param>
    public BaseService(NavigationManager navigationManager, IBelriDexApiClient api,
        ILogger logger, IToaster toaster, IStringLocalizer<Global> localizer)
    {
        _navigationManager = navigationManager;
        Api = api;
        Toaster = toaster;
        _localizer = localizer;
        Logger = logger;
    }

    /// <summary>
    /// Helper method to execute an API method and catch exceptions.
    /// </summary>
    /// <typeparam name="T">The return type.</typeparam>
    /// <param name="method">The Api method.</param>
    /// <param name="logMessage">The message template to log if an exception is thrown.</param>
    /// <param name="errorMessage">The error message to show to user if an exception is thrown.</param>
    /// <returns>Either the returned data or the default value of specified type.</returns>
    protected async Task<T?> TryExecuteApiMethod<T>(Func<Task<T>> method, string logMessage, string errorMessage)
        where T : new()
    {
        // Passes both optional messages as null, so no success toast is shown and only failures
        // reach the user.
        return await TryExecuteApiMethod(method, logMessage, errorMessage, null, null);
    }

    /// <summary>
    /// Helper method to execute an API method and catch exceptions.
    /// </summary>
    /// <typeparam name="T">The return type.</typeparam>
    /// <param name="method">The Api method.</param>
    /// <param name="logMessage">The message template to log if an exception is thrown.</param>
    /// <param name="errorMessage">The error message to show to user if an exception is thrown.</param>
	/// <param name="success">Message to show when operation is successful, title defaults to Info.</param>
    /// <returns>Either the returned data or the default value of specified type.</returns>
    protected async Task<T?> TryExecuteApiMethod<T>(Func<Task<T>> method, string logMessage, string errorMessage, string? success)
        where T : new()
    {
        // A null title makes the success toast use the toaster's default title.
        return await TryExecuteApiMethod(method, logMessage, errorMessage, success, null);
    }

    /// <summary>
    /// Helper method to execute an API method and catch exceptions.
    /// </summary>
    /// <typeparam name="T">The return type.</typeparam>
    /// <param name="method">The Api method.</param>
    /// <param name="logMessage">The message template to log if an exception is thrown.</param>
    /// <param name="errorMessage">The error message to show to user if an exception is thrown.</param>
    /// <returns>Either the returned data or the default value of specified type.</returns>
    protected async Task<T?> TryExecuteApiMethod<T>(Func<Task<T>> method, string logMessage, string errorMessage,
        string? success = null, string? successTitle = null)
        where T : new()
    {
        // Every failure path returns default instead of throwing, so callers cannot tell a failed
        // call from a call that legitimately returned null or a default value.
        try
        {
            var data = await method.Invoke();
            // Nothing is shown when success is null, whatever the title; a title without a message
            // is ignored.
            if (success != null && successTitle != null)
            {
                Toaster.Info(success, successTitle);
            }
            else if (success != null && successTitle == null)
            {
                Toaster.Info(success);
            }
            return data;
        }
        catch (ApiException<Error> ex)
        {
            Logger.LogError(ex, logMessage);
            // Uses the server's message only when no code is present; a code always replaces it
            // with the localized text.
            string message = ex.Result.Message;
            if (!string.IsNullOrEmpty(ex.Result.Code))
            {
                message = _localizer[ex.Result.Code!];
            }
            // RequireInteraction keeps error toasts visible until the user dismisses them.
            Toaster.Error($"{errorMessage}: {message} ({ex.Result.Code})", "Virhe!", o => o.RequireInteraction = true);
            return default;
        }
        catch (ApiException ex)
        {
            // An expired session sends the user to sign out with the current page as returnUrl, so
            // after signing in again they land back where they were. No error toast or log entry
            // is written for this case.
            if (ex.StatusCode == 401)
            {
                _navigationManager.NavigateToLogout("authentication/logout", _navigationManager.Uri);
                return default;
            }
            else
            {
                Logger.LogError(ex, logMessage);
                Toaster.Error($"{errorMessage}: {ex.Message}", "Virhe!", o => o.RequireInteraction = true);
                return default;
            }
        }
        catch (AccessTokenNotAvailableException ex)
        {
            // Redirect navigates to sign-in to obtain a token; the result is discarded because the
            // page is leaving.
            ex.Redirect();
            return default;
        }
        catch (Exception ex)
        {
            // Unexpected exceptions are shown but never logged through Logger, unlike the API
            // failures above.
            Toaster.Error($"Tuntematon virhe: {ex.Message}", "Virhe!", o => o.RequireInteraction = true);
            return default;
        }
    }

    /// <summary>
    /// Helper method to execute an API method and catch exceptions.
    /// </summary>
    /// <param name="method">The Api method.</param>
    /// <param name="logMessage">The message template to log if an exception is thrown.</param>
    /// <param name="errorMessage">The error message to show to user if an exception is thrown.</param>
    /// <returns>True if the method succeeded, otherwise false.</returns>
    protected async Task<bool> TryExecuteApiMethod(Func<Task> method, string logMessage, string errorMessage)
    {
        // Returns false on any handled failure, including the 401 sign-out and token redirect
        // paths.
        return await TryExecuteApiMethod(method, logMessage, errorMessage, null, null);
    }

    /// <summary>
    /// Helper method to execute an API method and catch exceptions.
    /// </summary>
    /// <param name="method">The Api method.</param>
    /// <param name="logMessage">The message template to log if an exception is thrown.</param>
    /// <param name="errorMessage">The error message to show to user if an exception is thrown.</param>
	/// <param name="success">Message to show when operation is successful.</param>
    /// <returns>True if the method succeeded, otherwise false.</returns>
    protected async Task<bool> TryExecuteApiMethod(Func<Task> method, string logMessage, string errorMessage, string? success = null)
    {
        return await TryExecuteApiMethod(method, logMessage, errorMessage, success, null);
    }

    /// <summary>
    /// Helper method to execute an API method and catch exceptions.
    /// </summary>
    /// <param name="method">The Api method.</param>
    /// <param name="logMessage">The message template to log if an exception is thrown.</param>
    /// <param name="errorMessage">The error message to show to user if an exception is thrown.</param>
    /// <returns>True if the method succeeded, otherwise false.</returns>
    protected async Task<bool> TryExecuteApiMethod(Func<Task> method, string logMessage, string errorMessage,
        string? success = null, string? successTitle = null)
    {
        // Same error handling as the generic overload, but reports only success or failure as a
        // bool.
        try
        {
            await method.Invoke();
            if (success != null && successTitle != null)
            {
                Toaster.Info(success, successTitle);
            }
            else if (success != null && successTitle == null)
            {
                Toaster.Info(success);
            }
            return true;
        }
        catch (ApiException<Error> ex)
        {
            Logger.LogError(ex, logMessage);
            string message = ex.Result.Message;
            if (!string.IsNullOrEmpty(ex.Result.Code))
            {
                message = _localizer[ex.Result.Code!];
            }
            Toaster.Error($"{errorMessage}: {message} ({ex.Result.Code})", "Virhe!", o => o.RequireInteraction = true);
            return false;
        }
        catch (ApiException ex)
        {
            if (ex.StatusCode == 401)
            {
                _navigationManager.NavigateToLogout("authentication/logout", _navigationManager.Uri);
                return false;
            }
            else
            {
                Logger.LogError(ex, logMessage);
                Toaster.Error($"{errorMessage}: {ex.Message}", "Virhe!", o => o.RequireInteraction = true);
                return false;
            }
        }
        catch (AccessTokenNotAvailableException ex)
        {
            ex.Redirect();
            return false;
        }
        catch (Exception ex)
        {
            Toaster.Error($"Tuntematon virhe: {ex.Message}", "Virhe!", o => o.RequireInteraction = true);
            return false;
        }
    }

    /// <summary>
    /// Helper method to execute an API method and catch exceptions.
    /// </summary>
    /// <typeparam name="T">The return type.</typeparam>
    /// <param name="method">The Api method.</param>
    /// <param name="logMessage">The message template to log if an exception is thrown.</param>
    /// <param name="errorMessage">The error message to show to user if an exception is thrown.</param>
    /// <returns>Either the returned data or an empty collection.</returns>
    protected async Task<ICollection<T>?> TryExecuteApiMethod<T>(Func<Task<ICollection<T>>> method, string logMessage, string errorMessage,
        string? success = null, string? successTitle = null) where T : new()
    {
        // Collection variant: handled failures return an empty list so callers can bind or
        // enumerate without a null check. The token-redirect path is the only one that returns
        // null.
        try
        {
            var data = await method.Invoke();
            if (success != null && successTitle != null)
            {
                Toaster.Info(success, successTitle);
            }
            else if (success != null && successTitle == null)
            {
                Toaster.Info(success);
            }
            return data;
        }
        catch (ApiException<Error> ex)
        {
            Logger.LogError(ex, logMessage);
            string message = ex.Result.Message;
            if (!string.IsNullOrEmpty(ex.Result.Code))
            {
                message = _localizer[ex.Result.Code!];
            }
            Toaster.Error($"{errorMessage}: {message} ({ex.Result.Code})", "Virhe!", o => o.RequireInteraction = true);
            return new List<T>();
        }
        catch (ApiException ex)
        {
            if (ex.StatusCode == 401)
            {
                _navigationManager.NavigateToLogout("authentication/logout", _navigationManager.Uri);
                return new List<T>();
            }
            else
            {
                Logger.LogError(ex, logMessage);
                Toaster.Error($"{errorMessage}: {ex.Message}", "Virhe!", o => o.RequireInteraction = true);
                return new List<T>();
            }
        }
        catch (AccessTokenNotAvailableException ex)
        {
            ex.Redirect();
            return null;
        }
        catch (Exception ex)
        {
            // Writes to the browser console instead of Logger.
            Console.WriteLine(ex);
            Toaster.Error($"Tuntematon virhe: {ex.Message}", "Virhe!", o => o.RequireInteraction = true);
            return new List<T>();
        }
    }

    /// <summary>
    /// Helper method to execute an API method and catch exceptions.
    /// </summary>
    /// <typeparam name="T">The return type.</typeparam>
    /// <param name="method">The Api method.</param>
    /// <param name="logMessage">The message template to log if an exception is thrown.</param>
    /// <param name="errorMessage">The error message to show to user if an exception is thrown.</param>
    /// <param name="success">The message to show if operation was successful, defaults to Info toast.</param>
    /// <returns>Either the returned data or an empty collection.</returns>
    protected async Task<ICollection<T>?> TryExecuteApiMethod<T>(Func<Task<ICollection<T>>> method, string logMessage, string errorMessage,
        string? success = null)
        where T : new()
    {
        // A null success message means no success toast.
        return await TryExecuteApiMethod(method, logMessage, errorMessage, success, null);
    }
    /// <summary>
    /// Helper method to execute an API method and catch exceptions.
    /// </summary>
    /// <typeparam name="T">The return type.</typeparam>
    /// <param name="method">The Api method.</param>
    /// <param name="logMessage">The message template to log if an exception is thrown.</param>
    /// <param name="errorMessage">The error message to show to user if an exception is thrown.</param>
    /// <returns>Either the returned data or an empty collection.</returns>
    protected async Task<ICollection<T>?> TryExecuteApiMethod<T>(Func<Task<ICollection<T>>> method, string logMessage, string errorMessage) where T : new()
    {
        // No success toast; reads report only failures.
        return await TryExecuteApiMethod(method, logMessage, errorMessage, null, null);
    }
}
