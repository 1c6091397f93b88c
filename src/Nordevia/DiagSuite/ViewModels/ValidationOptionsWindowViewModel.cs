/*
 * Backs the "Validation" page of the options window. It copies the selected settings' validation
 * database into item view models grouped by category. It writes edits back to those settings and
 * to the live root context, and rebuilds when the parent's SelectedSettings changes. Assigning
 * RuleBase triggers CopyFromRuleBase, which ends in ApplyChanges. So construction and every
 * settings switch both save the settings and refresh the results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Nordevia.DiagSuite.Utilities;
using Nordevia.DiagSuite.ViewModels.Interfaces;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;

namespace Nordevia.DiagSuite.ViewModels
{
	public class ValidationOptionsWindowViewModel : BaseViewModel, IOptionsWindowPageViewModel
	{
		#region Member Variables

		private readonly ValidationContext _rootContext;
		/// <summary>
		/// Holds every item across all categories in one flat list. It is kept in step with the
		/// per-category collections in ValidationOptions.
		/// </summary>
		private readonly List<ValidationOptionItemViewModel> _allOptions;

		private readonly OptionsWindowViewModel _parent;

		#endregion	// Member Variables

		#region Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		public ValidationOptionsWindowViewModel(OptionsWindowViewModel parent, ValidationContext rootContext)
		{
			_parent = parent;
			_rootContext = rootContext;

			// Both collections must exist before RuleBase is assigned on the next lines, because
			// its setter rebuilds them straight away.
			ValidationOptions				= new Dictionary<string, MTObservableCollection<ValidationOptionItemViewModel>>();
			_allOptions						= new List<ValidationOptionItemViewModel>();
			RuleBase						= new ValidationRuleBase(_parent.SelectedSettings.SettingsSet.ValidationDatabase);

			// This handler keeps the page in step with the parent. Dispose removes it.
			parent.PropertyChanged			+= ParentOnPropertyChanged;

			// ApplyChanges has already cleared this during RuleBase assignment. Setting it again
			// fixes the starting state explicitly.
			HasUnsavedChanges				= false;
		}

		#endregion	// Constructor

		#region IOptionsWindowPageViewModel Interace

		public string PageName => "Validation";

		private bool _hasUnsavedChanges;
		public bool HasUnsavedChanges
		{
			get { return _hasUnsavedChanges; }
			set
			{
				// Notification is raised on every assignment, even when the value is unchanged.
				_hasUnsavedChanges = value;
				OnPropertyChanged();
			}
		}

		#endregion	// IOptionsWindowPageViewModel Interace

		#region Binding Properties

		public Dictionary<string, MTObservableCollection<ValidationOptionItemViewModel>> ValidationOptions { get; }

		private ValidationRuleBase _ruleBase;
		/// <summary>
		/// Setting this rebuilds every option item and then applies and saves them, so it has side
		/// effects beyond storing the value.
		/// </summary>
		public ValidationRuleBase RuleBase
		{
			get { return _ruleBase; }
			set
			{
				_ruleBase = value;
				OnPropertyChanged();
				CopyFromRuleBase();
			}
		}

		#endregion	// Binding Properties

		#region Public Methods

		/// <summary>
		/// Function to check if a specific validation test exists
		/// </summary>
		/// <param name="optionName"></param>
		/// <returns>true if it exists</returns>
		public bool ContainsOption(string optionName)
		{
			// Uses a culture-aware, case-insensitive substring search over each item's Message.
			// For example, "volt" matches "Voltage out of range". An empty name matches every item
			// whose Message is not null.
			return _allOptions.Any(option => 
				option.Message != null && 
				option.Message.IndexOf(optionName, StringComparison.CurrentCultureIgnoreCase) >= 0);	// contains message
		}

		/// <summary>
		/// Apply the changes
		/// </summary>
		public void ApplyChanges()
		{
			// The saved rules are rebuilt wholly from _allOptions. Rules skipped when building the
			// items, such as AlwaysSuccessful, are therefore not re-added here.
			_parent.SelectedSettings.SettingsSet.ValidationDatabase.Rules.Clear();
			foreach (var validation in _allOptions)
			{
				// When no key matches, FirstOrDefault yields a default pair whose Value is null.
				// The null check below guards that case.
				var option = _rootContext.RuleBase.ValidationResultsMap.FirstOrDefault(opt => opt.Key == validation.Rule);
				if(option.Value != null)
				{
					option.Value.IsEnabled	= validation.IsEnabled;
					option.Value.Status		= validation.Status;
				}
				_parent.SelectedSettings.SettingsSet.ValidationDatabase.Rules.Add(new ValidationResultTemplate(validation.Rule, validation.Status, validation.Message, validation.IsEnabled));
			}
			// Settings are saved first. Then the root context recomputes its results, and those
			// results are bubbled up.
			_parent.SelectedSettings.SaveSubitems();
			_rootContext.RefreshAllResults();
			_rootContext.ValidationResult.BubbleUpResults();
			HasUnsavedChanges = false;
		}

		/// <summary>
		/// Reset to defaults
		/// </summary>
		public void ResetDefaults()
		{
			// Fresh defaults are read each time. Only rules that have an item on this page are
			// updated.
			foreach (var kv in ValidationRuleBase.CreateDefaults().ValidationResultsMap)
			{
				var option = _allOptions.FirstOrDefault(opt => opt.Rule == kv.Key);
				if(option != null)
				{
					// Status goes first, so a disabled rule's sample ends reset to Ok.
					option.Status		= kv.Value.Status;
					option.IsEnabled	= kv.Value.IsEnabled;
				}
			}
			// The reset only changes the items, and nothing is saved until ApplyChanges runs. That
			// is why the page is marked as changed.
			HasUnsavedChanges = true;
		}

		#endregion	// Public Methods

		#region Private Methods

		/// <summary>
		/// Copy the rule base
		/// </summary>
		private void CopyFromRuleBase()
		{
			// Clear all options
			_allOptions.Clear();
			// The collections are emptied but their category keys stay. A category with no rules
			// under the new rule base remains as an empty collection.
			foreach (var category in ValidationOptions)
			{
				category.Value.Clear();
			}

			// Add new options
			foreach (var option in RuleBase.ValidationResultsMap)
			{
				// AlwaysSuccessful is the placeholder rule and is never shown as an option.
				if (option.Key == ValidationRule.AlwaysSuccessful)
				{
					continue;	// Skip
				}
				var viewModel = new ValidationOptionItemViewModel(this, option.Key, option.Value);
				// Items are grouped by RuleCategory. A category's collection is created the first
				// time one of its rules appears.
				if (ValidationOptions.ContainsKey(viewModel.RuleCategory))
				{
					ValidationOptions[viewModel.RuleCategory].Add(viewModel);
				}
				else
				{
					ValidationOptions.Add(viewModel.RuleCategory, new MTObservableCollection<ValidationOptionItemViewModel> { viewModel });
				}
				_allOptions.Add(viewModel);
			}

			// Every rebuild is written straight back to the settings and saved. This also resets
			// HasUnsavedChanges.
			ApplyChanges();
		}

		private void ParentOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The literal name must match the parent's property name exactly, or the page will not
			// follow settings changes.
			if (e.PropertyName == "SelectedSettings")
			{
				// A new rule base from the newly selected settings replaces all items through the
				// RuleBase setter.
				RuleBase						= new ValidationRuleBase(_parent.SelectedSettings.SettingsSet.ValidationDatabase);
			}
		}

		#endregion	// Private Methods
		
		#region IDisposable Pattern

		protected override void Dispose(bool disposing)
		{
			// Repeated calls return early, so the handler is removed only once.
			if (_isDisposed)
			{
				return;
			}
			if (disposing)
			{
				// Unsubscribing stops the parent from calling into this page after it has been
				// disposed.
				_parent.PropertyChanged -= ParentOnPropertyChanged;
			}
			base.Dispose(disposing);
		}

		#endregion	// IDisposable Pattern
	}
}
