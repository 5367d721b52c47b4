/*
 * Shows modal message dialogs for the WPF UI. Each helper builds a BasicMessageDialog,
 * BasicMessageDialogWithDetails or DetailedMessageDialog with an icon, a button set and a default
 * result. It hands the dialog to WPFUtil.ShowModalDialog and, for the variants that return a
 * choice, reads dialog.Result after that call returns. Overloads without a parent delegate with a
 * null parent, and a failure in a catching helper is written to RTCTrace at Warning level.
 */
using System.Windows;
using System.Drawing;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.dialogs;

namespace com.ibm.team.foundation.ui
{
	/// <summary>
	/// Static helpers for modal message dialogs. Most variants catch any failure while showing the
	/// dialog and only log it; those that return a choice then return defaultResult.
	/// </summary>
	public class MessageDialog
	{
		public static void Info(string title, string message)
		{
			// A null parent means the dialog is shown without an owner.
			Info(null, title, message);
		}

		/// <summary>
		/// Shows an information dialog with a single OK button, whose default result is fixed at OK
		/// because nothing is returned.
		/// </summary>
		public static void Info(DependencyObject parent, string title, string message)
		{
			// Both construction and showing sit inside the try, so an exception from either one is
			// traced and never reaches the caller.
			try
			{
				BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
				WPFUtil.ShowModalDialog(dialog);
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating Info dialog " + e);
			}
		}

		/// <summary>
		/// Unlike the other helpers, an exception while showing this dialog reaches the caller.
		/// </summary>
		public static void SimpleErrorMessage(DependencyObject parent, string title, string message)
		{
			// Neither construction nor showing is wrapped, so an exception from the
			// BasicMessageDialog constructor also propagates.
			BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Error, BasicMessageDialog.OK, MessageBoxResult.OK);
			WPFUtil.ShowModalDialog(dialog);
		}
		
		public static void Error(string title, MessageDetails messageDetails)
		{
			// Delegates with a null parent, as the other parentless overloads do.
			Error(null, title, messageDetails);
		}

		public static void Error(DependencyObject parent, string title, MessageDetails messageDetails)
		{
			try
			{
				// Takes a MessageDetails object instead of a message string, and so uses
				// BasicMessageDialogWithDetails rather than BasicMessageDialog.
				BasicMessageDialogWithDetails dialog = new BasicMessageDialogWithDetails(parent, title, messageDetails, SystemIcons.Error, BasicMessageDialog.OK, MessageBoxResult.OK);
				WPFUtil.ShowModalDialog(dialog);
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating Error dialog " + e);
			}
		}

		public static void Warn(string title, string message)
		{
			Warn(null, title, message);
		}

		public static void Warn(DependencyObject parent, string title, string message)
		{
			try
			{
				// Uses the OK button set with a fixed OK default, so the user's response is
				// neither read nor returned.
				BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Warning, BasicMessageDialog.OK, MessageBoxResult.OK);
				WPFUtil.ShowModalDialog(dialog);
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating Warn dialog " + e);
			}
		}

		/// <summary>
		/// Unlike the two-argument Warn, this offers OK and Cancel and returns the user's choice.
		/// </summary>
		public static MessageBoxResult Warn(string title, string message, MessageBoxResult defaultResult)
		{
			return Warn(null, title, message, defaultResult);
		}

		public static MessageBoxResult Warn(DependencyObject parent, string title, string message, MessageBoxResult defaultResult)
		{
			try
			{
				// defaultResult is handed to the dialog as its default, and the value returned is
				// whatever dialog.Result holds once ShowModalDialog returns.
				BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Warning, BasicMessageDialog.OK_Cancel, defaultResult);
				WPFUtil.ShowModalDialog(dialog);
				return dialog.Result;
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating Warn dialog " + e);
				// If defaultResult is Cancel and showing throws, the caller gets Cancel, which it
				// cannot tell apart from a real Cancel press.
				return defaultResult;
			}
		}

		public static MessageBoxResult OkCancel(string title, string message, MessageBoxResult defaultResult)
		{
			return OkCancel(null, title, message, defaultResult);
		}

		public static MessageBoxResult OkCancel(DependencyObject parent, string title, string message, MessageBoxResult defaultResult)
		{
			try
			{
				// Apart from the Question icon in place of Warning, this matches the four-argument
				// Warn.
				BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Question, BasicMessageDialog.OK_Cancel, defaultResult);
				WPFUtil.ShowModalDialog(dialog);
				return dialog.Result;
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating OkCancel dialog " + e);
				return defaultResult;
			}
		}

		/// <summary>
		/// Same as the other OkCancel overloads, but the caller supplies the icon.
		/// </summary>
		public static MessageBoxResult OkCancel(DependencyObject parent, string title, string message, Icon icon, MessageBoxResult defaultResult)
		{
			try
			{
				// The icon argument goes straight to the dialog, with no checks made in this
				// method.
				BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, icon, BasicMessageDialog.OK_Cancel, defaultResult);
				WPFUtil.ShowModalDialog(dialog);
				return dialog.Result;
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating OkCancel dialog " + e);
				return defaultResult;
			}
		}

		/// <summary>
		/// Same as the other OkCancel overloads, with the caller's labels on the two buttons.
		/// </summary>
		public static MessageBoxResult OkCancel(DependencyObject parent, string title, string message, Icon icon, MessageBoxResult defaultResult, string[] buttonLabels)
		{
			try
			{
				// The label array is forwarded unchanged, and the dialog constructor decides how
				// the labels map to the buttons.
				BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, icon, BasicMessageDialog.OK_Cancel, defaultResult, buttonLabels);
				WPFUtil.ShowModalDialog(dialog);
				return dialog.Result;
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating OkCancel dialog " + e);
				return defaultResult;
			}
		}

		public static MessageBoxResult YesNo(string title, string message, MessageBoxResult defaultResult)
		{
			// This try adds a second catch around the five-argument YesNo, which already catches
			// and returns defaultResult itself.
			try
			{
				// The default result is also used as the result when the dialog is closed without
				// a choice.
				return YesNo(null, title, message, defaultResult, defaultResult);
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating YesNo dialog " + e);
				return defaultResult;
			}
		}

		/// <summary>
		/// closeResult is returned when the dialog is closed without pressing Yes or No.
		/// </summary>
		public static MessageBoxResult YesNo(string title, string message, MessageBoxResult defaultResult, MessageBoxResult closeResult)
		{
			return YesNo(null, title, message, defaultResult, closeResult);
		}

		public static MessageBoxResult YesNo(DependencyObject parent, string title, string message, MessageBoxResult defaultResult)
		{
			// Passing defaultResult twice makes closing the dialog without a choice yield the same
			// value as the default.
			return YesNo(parent, title, message, defaultResult, defaultResult);
		}

		/// <summary>
		/// Every YesNo overload ends here; on failure defaultResult is returned, not closeResult.
		/// </summary>
		public static MessageBoxResult YesNo(DependencyObject parent, string title, string message, MessageBoxResult defaultResult, MessageBoxResult closeResult)
		{
			try
			{
				// Yes_No buttons with the Question icon, and closeResult reaches only the dialog
				// constructor.
				BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Question, BasicMessageDialog.Yes_No, defaultResult, closeResult);
				WPFUtil.ShowModalDialog(dialog);
				return dialog.Result;
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating YesNo dialog " + e);
				return defaultResult;
			}
		}

		public static MessageBoxResult YesNoCancel(string title, string message, MessageBoxResult defaultResult)
		{
			try
			{
				// This outer catch also covers the overload's own catch, so only a failure within
				// that catch or the call itself reaches it.
				return YesNoCancel(null, title, message, defaultResult);
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating YesNoCancel dialog " + e);
				return defaultResult;
			}
		}

		/// <summary>
		/// Same as the other YesNoCancel overloads, with the caller's labels on the three buttons.
		/// </summary>
		public static MessageBoxResult YesNoCancel(DependencyObject parent, string title, string message, MessageBoxResult defaultResult, string[] buttonLabels)
		{
			try
			{
				// Same as the four-argument YesNoCancel below, except that buttonLabels is passed
				// to the constructor.
				BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Question, BasicMessageDialog.Yes_No_Cancel, defaultResult, buttonLabels);
				WPFUtil.ShowModalDialog(dialog);
				return dialog.Result;
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating YesNoCancel dialog " + e);
				return defaultResult;
			}
		}

		public static MessageBoxResult YesNoCancel(DependencyObject parent, string title, string message, MessageBoxResult defaultResult)
		{
			try
			{
				// Yes_No_Cancel buttons with the Question icon, and no separate close result is
				// given to the dialog.
				BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Question, BasicMessageDialog.Yes_No_Cancel, defaultResult);
				WPFUtil.ShowModalDialog(dialog);
				return dialog.Result;
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating YesNoCancel dialog " + e);
				return defaultResult;
			}
		}

		/// <summary>
		/// Detailed variants take only a parent overload and pass message and details as separate
		/// strings to DetailedMessageDialog.
		/// </summary>
		public static void DetailedInfo(DependencyObject parent, string title, string message, string details)
		{
			try
			{
				// Information icon with OK buttons and a fixed OK default, matching Info but with
				// the extra details text.
				DetailedMessageDialog dialog = new DetailedMessageDialog(parent, title, message, details, SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
				WPFUtil.ShowModalDialog(dialog);
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating DetailedInfo dialog " + e);
			}
		}

		public static void DetailedError(DependencyObject parent, string title, string message, string details)
		{
			try
			{
				// Differs from DetailedInfo only in the Error icon and the trace text.
				DetailedMessageDialog dialog = new DetailedMessageDialog(parent, title, message, details, SystemIcons.Error, BasicMessageDialog.OK, MessageBoxResult.OK);
				WPFUtil.ShowModalDialog(dialog);
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating DetailedError dialog " + e);
			}
		}

		public static void DetailedWarning(DependencyObject parent, string title, string message, string details)
		{
			try
			{
				// Differs from DetailedInfo only in the Warning icon and the trace text.
				DetailedMessageDialog dialog = new DetailedMessageDialog(parent, title, message, details, SystemIcons.Warning, BasicMessageDialog.OK, MessageBoxResult.OK);
				WPFUtil.ShowModalDialog(dialog);
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating DetailedWarning dialog " + e);
			}
		}

		public static MessageBoxResult DetailedOkCancel(DependencyObject parent, string title, string message, string details, MessageBoxResult defaultResult)
		{
			try
			{
				// The detailed counterpart of the parent OkCancel overload, returning
				// dialog.Result or defaultResult after a traced failure.
				DetailedMessageDialog dialog = new DetailedMessageDialog(parent, title, message, details, SystemIcons.Question, BasicMessageDialog.OK_Cancel, defaultResult);
				WPFUtil.ShowModalDialog(dialog);
				return dialog.Result;
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating DetailedOkCancel dialog " + e);
				return defaultResult;
			}
		}

		public static MessageBoxResult DetailedYesNo(DependencyObject parent, string title, string message, string details, MessageBoxResult defaultResult)
		{
			try
			{
				// Unlike YesNo, no close result is passed here, so how closing without a choice is
				// reported is left to DetailedMessageDialog.
				DetailedMessageDialog dialog = new DetailedMessageDialog(parent, title, message, details, SystemIcons.Question, BasicMessageDialog.Yes_No, defaultResult);
				WPFUtil.ShowModalDialog(dialog);
				return dialog.Result;
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating DetailedYesNo dialog " + e);
				return defaultResult;
			}
		}

		public static MessageBoxResult DetailedYesNoCancel(DependencyObject parent, string title, string message, string details, MessageBoxResult defaultResult)
		{
			try
			{
				// Same shape as DetailedYesNo with the Yes_No_Cancel button set.
				DetailedMessageDialog dialog = new DetailedMessageDialog(parent, title, message, details, SystemIcons.Question, BasicMessageDialog.Yes_No_Cancel, defaultResult);
				WPFUtil.ShowModalDialog(dialog);
				return dialog.Result;
			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception creating DetailedYesNoCancel dialog " + e);
				// As in every catching helper, the trace message names the variant, which shows in
				// the log which dialog failed.
				return defaultResult;
			}
		}
	}
}
