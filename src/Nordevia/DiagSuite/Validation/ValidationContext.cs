using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Nordevia.DiagSuite.Validation.Rules;

namespace Nordevia.DiagSuite.Validation
{
    /// <summary>
    /// Collects what one view model validates: its own validator, its properties and its child
    /// view models, each optionally in named groups. The view model's result is the worst of them
    /// all and follows every change. Property keys need not name real properties; child names must.
    /// </summary>
    public class ValidationContext : IDisposable
    {
        private readonly ValidatableViewModel _owner;
        private readonly ValidationResult _result;
        private readonly Dictionary<string, ValidationResult> _groups = new Dictionary<string, ValidationResult>();
        private readonly List<ValidationProperty> _properties = new List<ValidationProperty>();
        private readonly List<ValidationContext> _children = new List<ValidationContext>();
        private Func<ValidationResult> _validator;
        private ValidationResult _ownResult;
        private bool _isListening;

        internal ValidationContext(ValidatableViewModel owner, ValidationRuleBase ruleBase)
        {
            _owner = owner;
            RuleBase = ruleBase;
            _result = new ValidationResult(owner, ValidationStatus.Success, null);
            _result.Attach();
        }

        /// <summary>
        /// Shared by every context below the root, so a changed rule reaches the whole tree.
        /// </summary>
        public ValidationRuleBase RuleBase { get; }

        public ValidationResult ValidationResult => _result;

        /// <summary>
        /// Validates the view model as a whole, next to its properties and children.
        /// </summary>
        public void SetValidator(Func<ValidationResult> validator)
        {
            _validator = validator;
            if (_ownResult == null)
            {
                _ownResult = ValidationResult.ResultSuccess(_owner, null);
                _result.SetResult(string.Empty, _ownResult);
            }
        }

        public ValidationProperty AttachProperty(string key)
        {
            var property = new ValidationProperty(this, _owner, key);
            _properties.Add(property);
            _result.SetResult(key, property.ValidationResult);
            return property;
        }

        /// <summary>
        /// The named property holds one validatable view model or a list of them; each gets its own
        /// context, made once however many parents attach it.
        /// </summary>
        public void AttachChild(string propertyName, params string[] groups)
        {
            var value = _owner.GetType().GetProperty(propertyName)?.GetValue(_owner);
            var children = value is ValidatableViewModel single
                ? new List<ValidatableViewModel> { single }
                : (value as IEnumerable)?.OfType<ValidatableViewModel>().ToList() ?? new List<ValidatableViewModel>();

            for (var i = 0; i < children.Count; i++)
            {
                var key = value is ValidatableViewModel ? propertyName : $"{propertyName}[{i}]";
                var childContext = children[i].JoinValidation(RuleBase);
                _children.Add(childContext);
                _result.SetResult(key, childContext.ValidationResult);
                AddToGroups(key, childContext.ValidationResult, groups);
            }
        }

        /// <summary>
        /// Places the named groups under the namespace group, so their results also count there.
        /// </summary>
        public void SetGroupNamespace(string groupNamespace, params string[] groupNames)
        {
            foreach (var groupName in groupNames)
            {
                Group(groupNamespace).SetResult($"{groupNamespace}.{groupName}", Group(groupName));
            }
        }

        /// <summary>
        /// Runs every validator again, in this context and in all below it.
        /// </summary>
        public void RefreshAllResults()
        {
            RefreshAllResults(new HashSet<ValidationContext>());
        }

        public void Dispose()
        {
            if (_isListening)
            {
                _owner.PropertyChanged -= OwnerOnPropertyChanged;
                _isListening = false;
            }

            foreach (var group in _groups.Values)
            {
                group.Detach();
            }

            _result.Detach();
        }

        internal void RefreshOwnResults()
        {
            if (_validator != null)
            {
                _ownResult.CopyFrom(_validator());
            }

            _properties.ForEach(property => property.Refresh());
        }

        internal void AddToGroups(string key, ValidationResult result, IEnumerable<string> groups)
        {
            foreach (var groupName in groups)
            {
                Group(groupName).SetResult(key, result);
            }
        }

        internal void ListenToOwner()
        {
            if (!_isListening)
            {
                _isListening = true;
                _owner.PropertyChanged += OwnerOnPropertyChanged;
            }
        }

        private void RefreshAllResults(HashSet<ValidationContext> refreshed)
        {
            // A view model attached under several parents is validated once.
            if (!refreshed.Add(this))
            {
                return;
            }

            _children.ForEach(child => child.RefreshAllResults(refreshed));
            RefreshOwnResults();
        }

        private ValidationResult Group(string groupName)
        {
            if (!_groups.TryGetValue(groupName, out var group))
            {
                group = new ValidationResult(_owner, ValidationStatus.Success, null);
                group.Attach();
                _groups.Add(groupName, group);
                _result.Groups[groupName] = group;
            }

            return group;
        }

        private void OwnerOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var property in _properties.Where(property => property.IsListeningTo(e.PropertyName)).ToList())
            {
                property.Refresh();
            }
        }
    }

    /// <summary>
    /// One validated entry of a context, set up by chaining. Its result object stays the same and
    /// takes the outcome of each validator run.
    /// </summary>
    public class ValidationProperty
    {
        private readonly ValidationContext _context;
        private readonly List<string> _listenedProperties = new List<string>();
        private Func<ValidationResult> _validator;

        internal ValidationProperty(ValidationContext context, ValidatableViewModel owner, string key)
        {
            _context = context;
            Key = key;
            ValidationResult = ValidationResult.ResultSuccess(owner, null);
        }

        public string Key { get; }

        public ValidationResult ValidationResult { get; }

        public ValidationProperty AddGroup(string groupName)
        {
            return AddGroups(groupName);
        }

        public ValidationProperty AddGroups(params string[] groupNames)
        {
            _context.AddToGroups(Key, ValidationResult, groupNames);
            return this;
        }

        /// <summary>
        /// Validates again whenever the view model announces one of these names, or a change of
        /// every property.
        /// </summary>
        public ValidationProperty AddPropertyChangedListener(params string[] propertyNames)
        {
            _listenedProperties.AddRange(propertyNames);
            _context.ListenToOwner();
            return this;
        }

        public ValidationProperty SetValidator(Func<ValidationResult> validator)
        {
            _validator = validator;
            return this;
        }

        public ValidationProperty SetValidator(Validator validator)
        {
            return SetValidator(validator.Validate);
        }

        internal bool IsListeningTo(string propertyName)
        {
            return string.IsNullOrEmpty(propertyName) ? _listenedProperties.Count > 0 : _listenedProperties.Contains(propertyName);
        }

        internal void Refresh()
        {
            if (_validator != null)
            {
                ValidationResult.CopyFrom(_validator());
            }
        }
    }
}
