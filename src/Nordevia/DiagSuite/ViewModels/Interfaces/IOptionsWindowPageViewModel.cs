/*
 * Contract for one options-window page: its name, change tracking, option lookup, apply and reset,
 * with change notification and disposal.
 */
using System;
using System.ComponentModel;

namespace Nordevia.DiagSuite.ViewModels.Interfaces
{
	public interface IOptionsWindowPageViewModel : INotifyPropertyChanged, IDisposable
	{
		string PageName { get; }

		bool HasUnsavedChanges { get; }

		bool ContainsOption(string optionName);

		void ApplyChanges();

		void ResetDefaults();
	}
}
