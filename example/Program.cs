/*
 * Runs the ValidateAccountApplet from the command line against a data file. It loads the store,
 * starts the applet as the current OS user and initialises its view from four arguments. It may
 * then open the modal page and do one scripted action. Finally it prints the page's commands, the
 * first grid's columns and rows, and any errors, and saves the store back to the same file.
 */
using System;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// The start: does the host's part for the ValidateAccountApplet on a data file.
	/// </summary>
	public static class ValidateAccountExample
	{
		public static int Main(string[] p_arrArgs)
		{
			// Exit code 2 means bad usage, 1 a failed result and 0 success.
			if (p_arrArgs.Length < 5)
			{
				Console.Error.WriteLine("usage: ValidateAccount.exe DATA IDENTITYKEY CAPACITY KEY TYPE [select ROW | create | cancel yes|no]");
				return 2;
			}
			ServerApplication.LoadStore(p_arrArgs[0]);

			ValidateAccountApplet objApplet = new ValidateAccountApplet();
			Result resReturn = objApplet.Start(new User(Environment.UserName));
			resReturn += objApplet.InitView(int.Parse(p_arrArgs[1]), p_arrArgs[2], int.Parse(p_arrArgs[3]), int.Parse(p_arrArgs[4]));

			string sAction = p_arrArgs.Length > 5 ? p_arrArgs[5] : NullDefault.StringDefault;
			// The page is opened, and an action run, only when start-up succeeded and queued a
			// modal-window command.
			if (resReturn.IsSuccess && objApplet.Page.Commands.OfType<CmdOpenModalWindow>().Any())
			{
				resReturn += objApplet.OpenPage();
				if (sAction == "select")
				{
					objApplet.PostSelectedRow("grdAccount", int.Parse(p_arrArgs[6]));
					resReturn += objApplet.RaiseEvent("grdAccount");
				}
				else if (sAction == "create")
				{
					resReturn += objApplet.RaiseEvent("btnCreate");
				}
				else if (sAction == "cancel")
				{
					resReturn += objApplet.RaiseEvent("btnCancel");
					// The argument after "cancel" picks the message-box answer.
					resReturn += objApplet.AnswerMessageBox(p_arrArgs[6] == "yes" ? "Yes" : "No");
				}
			}

			foreach (Command objCommand in objApplet.Page.Commands)
			{
				Console.WriteLine(objCommand);
			}
			Grid grdAccount = objApplet.Page.Controls.Values.OfType<Grid>().FirstOrDefault();
			if (grdAccount != null)
			{
				Console.WriteLine("Grid columns: " + string.Join(" | ", grdAccount.Columns.Select(c => c.Key)));
				// A grid without data prints no rows.
				foreach (DataRow drRow in grdAccount.Data?.Rows.Cast<DataRow>() ?? Enumerable.Empty<DataRow>())
				{
					Console.WriteLine("Row: " + string.Join(" | ", drRow.ItemArray.Select(v => v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd") : v.ToString())));
				}
			}
			foreach (string sMessage in resReturn.ErrorMessages)
			{
				Console.WriteLine("Error: " + sMessage);
			}

			// The store is saved even when the result failed.
			ServerApplication.Store.WriteXml(p_arrArgs[0]);
			return resReturn.IsSuccess ? 0 : 1;
		}
	}
}
