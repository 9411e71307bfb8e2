// Stand-in for the host ERP client framework: the session, the sender, the string table, the
// message box and the service plumbing that the adapter names. Sign-in is not rebuilt.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Ice.Core
{
	/// <summary>The signed-in session. Here the application server's address is the path of the vendor data file.</summary>
	public class Session
	{
		public Session(string userID, string appServer)
		{
			UserID = userID;
			AppServer = appServer;
		}
		public string UserID { get; }
		public string AppServer { get; }
	}
}

namespace Ice.Bpm.Context
{
	public class ContextDataSet : DataSet { }
}

namespace Ice.Lib.ClassAttribute
{
	public static class ClassAttributeHandler
	{
		public static void GetAttributes(DataSet ds, string className, string classNamespace, Ice.Core.Session session)
		{
			ds.ExtendedProperties["ClassName"] = className;
			ds.ExtendedProperties["ClassNamespace"] = classNamespace;
		}
	}
}

namespace Ice.Lib
{
	public static class EpiMessageBox
	{
		public static void ShowLocale(string key)
		{
			MessageBox.Show(Ice.Lib.Framework.EpiString.GetString(key));
		}
	}
}

namespace Epicor.ServiceModel.Channels
{
	/// <summary>Base of the service proxies; UriPath is derived from the contract's full name.</summary>
	public abstract class ImplBase<TContract> : IDisposable
	{
		public static readonly string UriPath = typeof(TContract).FullName.Replace('.', '/');

		public Ice.Bpm.Context.ContextDataSet BpmContext { get; set; }
		public void Dispose() { }
	}
}

namespace Ice.Lib.Framework
{
	public interface ILaunch
	{
		object Session { get; }
	}

	/// <summary>The sender a host form passes to an adapter.</summary>
	public class SessionSender : ILaunch
	{
		public SessionSender(Ice.Core.Session session)
		{
			Session = session;
		}
		public object Session { get; }
	}

	public static class WCFServiceSupport
	{
		public static T CreateImpl<T>(Ice.Core.Session session, string uriPath)
		{
			return (T)Activator.CreateInstance(typeof(T), session, uriPath);
		}
	}

	/// <summary>The host's string table; a key with no text is its own text.</summary>
	public static class EpiString
	{
		static readonly Dictionary<string, string> texts = new Dictionary<string, string>
		{
			{ "TaxValidationVendorSearch", "Tax Validation Vendor Search" },
			{ "BOConnect", "Could not connect to the vendor service." },
			{ "NoSearch", "No search form is available." },
		};

		public static string GetString(string key)
		{
			string text;
			return texts.TryGetValue(key, out text) ? text : key;
		}

		public static string GetGlobalSysString(string key)
		{
			return GetString(key);
		}
	}
}
