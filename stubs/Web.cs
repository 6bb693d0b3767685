// Stand-in for the Welririx platform (Welririx.UI.Web): the applet base class, its page and the
// commands it sends to the host, with the host's side (start, open the page, post, answer). Not the maker's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	/// <summary>
	/// The signed-in user.
	/// </summary>
	public class User
	{
		public User(string p_sUserInfo)
		{
			UserInfo = p_sUserInfo;
		}

		public string UserInfo { get; }
	}

	/// <summary>
	/// A request of the applet to the host, such as a message box.
	/// </summary>
	public abstract class Command
	{
	}

	public class CmdShowMessageBox : Command
	{
		public enum MessageBoxType { OK, Warning, Error, YesNo }

		public enum MessageBoxButton { OK, Yes, No }

		public CmdShowMessageBox(string p_sText, MessageBoxType p_enType, EventDelegate p_delCallback, MessageBoxButton p_enDefault)
		{
			Text = p_sText;
			Type = p_enType;
			Callback = p_delCallback;
			DefaultButton = p_enDefault;
		}

		public string Text { get; }
		public MessageBoxType Type { get; }
		public EventDelegate Callback { get; }
		public MessageBoxButton DefaultButton { get; }

		public override string ToString()
		{
			return "Message box " + Type + " (default " + DefaultButton + "): " + Text;
		}
	}

	public class CmdSetInternalButtonDisabled : Command
	{
		public CmdSetInternalButtonDisabled(string p_sButtonID, bool p_bDisabled)
		{
			ButtonID = p_sButtonID;
			Disabled = p_bDisabled;
		}

		public string ButtonID { get; }
		public bool Disabled { get; }

		public override string ToString()
		{
			return "Button " + ButtonID + (Disabled ? " disabled" : " enabled");
		}
	}

	public class CmdOpenModalWindow : Command
	{
		public string Url;
		public int Width;
		public int Height;
		public string Title;

		public override string ToString()
		{
			return "Window \"" + Title + "\" " + Width + "x" + Height;
		}
	}

	public class CmdClose : Command
	{
		public string What;
		public bool Ok;
		public object Value;

		public override string ToString()
		{
			return What + " closed (" + (Ok ? "OK" : "not OK") + ") with " + Value;
		}
	}

	/// <summary>
	/// The applet's page: its controls and the commands sent to the host, in order.
	/// </summary>
	public class AppletPage
	{
		public Dictionary<string, Control> Controls { get; } = new Dictionary<string, Control>();
		public List<Command> Commands { get; } = new List<Command>();

		public Result AddCommand(Command p_cmdCommand)
		{
			Commands.Add(p_cmdCommand);
			return Result.Success;
		}
	}

	/// <summary>
	/// An applet that the host starts, and that may open its page in a window.
	/// </summary>
	public abstract class ChildVisualApplet
	{
		private readonly Dictionary<string, object> m_dicState = new Dictionary<string, object>();
		private readonly Dictionary<string, object> m_dicPosted = new Dictionary<string, object>();

		protected abstract string PageUrl { get; }

		protected string PagePath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebContent", GetType().Name); }
		}

		public User CurrentUser { get; private set; }
		public ComponentList CompList { get; } = new ComponentList();
		public AppletPage Page { get; } = new AppletPage();

		protected virtual Result SetDefaultValues()
		{
			return Result.Success;
		}

		protected virtual Result InitialLoad()
		{
			return Result.Success;
		}

		protected virtual void CleanUpStateSettings()
		{
		}

		protected void SaveStateValue(string p_sName, object p_objValue)
		{
			m_dicState[p_sName] = p_objValue;
		}

		public object GetStateValue(string p_sName)
		{
			object objValue;
			m_dicState.TryGetValue(p_sName, out objValue);
			return objValue;
		}

		protected void ClearStateValue(string p_sName)
		{
			m_dicState.Remove(p_sName);
		}

		protected object NewComponent(string p_sMoniker, object p_objUser = null)
		{
			return ServerApplication.NewComponent(p_sMoniker, p_objUser ?? CurrentUser);
		}

		protected Result OpenMessageBox(string p_sText, CmdShowMessageBox.MessageBoxType p_enType, EventDelegate p_delCallback, CmdShowMessageBox.MessageBoxButton p_enDefault)
		{
			return Page.AddCommand(new CmdShowMessageBox(p_sText, p_enType, p_delCallback, p_enDefault));
		}

		protected Result OpenModalWindow(string p_sUrl, int p_iWidth, int p_iHeight, string p_sTitle)
		{
			return Page.AddCommand(new CmdOpenModalWindow { Url = p_sUrl, Width = p_iWidth, Height = p_iHeight, Title = p_sTitle });
		}

		protected Result CloseApplet(bool p_bOk, object p_objValue)
		{
			return Close("Applet", p_bOk, p_objValue);
		}

		protected Result CloseModalView(bool p_bOk, object p_objValue)
		{
			return Close("Window", p_bOk, p_objValue);
		}

		private Result Close(string p_sWhat, bool p_bOk, object p_objValue)
		{
			Result resReturn = Page.AddCommand(new CmdClose { What = p_sWhat, Ok = p_bOk, Value = p_objValue });
			CleanUpStateSettings();
			return resReturn;
		}

		protected Control FindControl(string p_sID)
		{
			Control ctlControl;
			Page.Controls.TryGetValue(p_sID, out ctlControl);
			return ctlControl;
		}

		protected object GetControlValueContaining(string p_sText)
		{
			return m_dicPosted.Where(p => p.Key.Contains(p_sText)).Select(p => p.Value).FirstOrDefault();
		}

		//****************************** HOST SIDE *****************************************

		/// <summary>
		/// Host: gives the applet its user and starts it.
		/// </summary>
		public Result Start(User p_objUser)
		{
			CurrentUser = p_objUser;
			return SetDefaultValues();
		}

		/// <summary>
		/// Host: opens the page of the window the applet opened: the controls its view declares with an id, then InitialLoad.
		/// </summary>
		public Result OpenPage()
		{
			CmdOpenModalWindow cmdWindow = Page.Commands.OfType<CmdOpenModalWindow>().Last();
			foreach (Match objTag in Regex.Matches(File.ReadAllText(cmdWindow.Url), @"<\w+:(\w+)\s[^>]*\bid=""(\w+)""[^>]*>"))
			{
				Control ctlControl = objTag.Groups[1].Value == "Grid" ? new Grid() : new Control();
				ctlControl.Handler = Regex.Match(objTag.Value, @"\bOn\w+=""(\w+)""").Groups[1].Value;
				Page.Controls[objTag.Groups[2].Value] = ctlControl;
			}
			return InitialLoad();
		}

		/// <summary>
		/// Host: posts the given row (from 1) of a grid as its selected row.
		/// </summary>
		public void PostSelectedRow(string p_sGridID, int p_iRow)
		{
			GridState objState = new GridState();
			objState.SelectedRows.Add(new GridState.GridRow(((Grid)Page.Controls[p_sGridID]).Data.Rows[p_iRow - 1]));
			m_dicPosted[p_sGridID] = objState;
		}

		/// <summary>
		/// Host: raises the event of a control: calls the applet's method that the view names for it.
		/// </summary>
		public Result RaiseEvent(string p_sControlID)
		{
			return (Result)GetType().GetMethod(Page.Controls[p_sControlID].Handler).Invoke(this, null);
		}

		/// <summary>
		/// Host: answers the last message box by calling its callback.
		/// </summary>
		public Result AnswerMessageBox(string p_sAnswer)
		{
			return Page.Commands.OfType<CmdShowMessageBox>().Last().Callback(p_sAnswer);
		}
	}
}

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] args);
}
