// Stands in for the Facebook SDK for Unity (FB): the SDK initialises, but no one is ever signed
// in; login, feed and Graph API calls answer at once with an error.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod
	{
		POST,
	}
}

public class FBResult
{
	public FBResult(string error)
	{
		Error = error;
	}

	public string Error { get; private set; }
}

public static class FB
{
	private const string NOT_LOGGED_IN = "Not logged in to Facebook";

	public static string AppId
	{
		// Always empty here, whereas the SDK returns the configured app id.
		get { return string.Empty; }
	}

	public static string UserId
	{
		get { return string.Empty; }
	}

	public static string AccessToken
	{
		get { return string.Empty; }
	}

	public static bool IsLoggedIn
	{
		get { return false; }
	}

	/// <summary>
	/// The callback runs at once, before Init returns, whereas the SDK calls it after its
	/// asynchronous initialisation.
	/// </summary>
	public static void Init(Facebook.InitDelegate onInitComplete)
	{
		if (onInitComplete != null)
		{
			onInitComplete();
		}
	}

	public static void ActivateApp()
	{
	}

	public static void Login(string scope, Facebook.FacebookDelegate callback)
	{
		Answer(callback);
	}

	public static void Logout()
	{
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
		string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "",
		string actionLink = "", string reference = "", Facebook.FacebookDelegate callback = null)
	{
		Answer(callback);
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, WWWForm formData)
	{
		Answer(callback);
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, Dictionary<string, string> formData)
	{
		Answer(callback);
	}

	private static void Answer(Facebook.FacebookDelegate callback)
	{
		if (callback != null)
		{
			callback(new FBResult(NOT_LOGGED_IN));
		}
	}
}
