using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Nordevia.DiagSuite.Validation
{
    /// <summary>
    /// One validation outcome for a view model, a property or a group. Status and message changes
    /// are announced. A result made of named results follows them once attached and takes the
    /// worst status among those not ignored, with the first message given at that status; with
    /// none counted it falls back to the status and message it was made with.
    /// </summary>
    public class ValidationResult : IValidationResult, INotifyPropertyChanged
    {
        private ValidationStatus _status;
        private string _message;
        private bool _isIgnored;
        private ListeningValidationResult _groups;
        private Dictionary<string, ValidationResult> _results;
        private List<string> _order;
        private bool _isAttached;

        public ValidationResult(ValidatableViewModel source, ValidationStatus status, string message)
        {
            Source = source;
            BackingStatus = _status = status;
            BackingMessage = _message = message;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The view model the result was made for; null for results made outside any view model.
        /// </summary>
        public ValidatableViewModel Source { get; }

        public bool IsIgnored
        {
            get => _isIgnored;
            set
            {
                _isIgnored = value;
                OnPropertyChanged(nameof(IsIgnored));
            }
        }

        public bool IsIgnorable { get; set; }

        public ValidationStatus Status
        {
            get => _status;
            set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        public ValidationStatus BackingStatus { get; }

        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public string BackingMessage { get; }

        /// <summary>
        /// The results of the named groups; an unknown group name gives null.
        /// </summary>
        public ListeningValidationResult Groups =>
            _groups ?? (_groups = new ListeningValidationResult(Source, ValidationStatus.Success, null));

        public static ValidationResult ResultSuccess(ValidatableViewModel source, string message)
        {
            return new ValidationResult(source, ValidationStatus.Success, message);
        }

        public static ValidationResult ResultError(ValidatableViewModel source, string message)
        {
            return new ValidationResult(source, ValidationStatus.Error, message);
        }

        /// <summary>
        /// Recomputes every result below this one, then this one, so a change at a leaf reaches
        /// the top.
        /// </summary>
        public void BubbleUpResults()
        {
            if (_results != null)
            {
                foreach (var result in _results.Values.ToList())
                {
                    result.BubbleUpResults();
                }

                Evaluate();
            }

            _groups?.BubbleUpResults();
        }

        internal ValidationResult GetResult(string name)
        {
            return _results != null && _results.TryGetValue(name, out var result) ? result : null;
        }

        /// <summary>
        /// Replaces the named result; once attached, the new one is followed at once.
        /// </summary>
        internal void SetResult(string name, ValidationResult result)
        {
            if (_results == null)
            {
                _results = new Dictionary<string, ValidationResult>();
                _order = new List<string>();
            }

            if (_results.TryGetValue(name, out var old))
            {
                old.PropertyChanged -= ResultOnPropertyChanged;
            }
            else
            {
                _order.Add(name);
            }

            _results[name] = result;
            if (_isAttached)
            {
                result.PropertyChanged += ResultOnPropertyChanged;
                Evaluate();
            }
        }

        internal void Attach()
        {
            if (!_isAttached)
            {
                _isAttached = true;
                foreach (var result in _results?.Values ?? Enumerable.Empty<ValidationResult>())
                {
                    result.PropertyChanged += ResultOnPropertyChanged;
                }
            }

            Evaluate();
        }

        internal void Detach()
        {
            foreach (var result in _results?.Values ?? Enumerable.Empty<ValidationResult>())
            {
                result.PropertyChanged -= ResultOnPropertyChanged;
            }

            _isAttached = false;
        }

        internal void CopyFrom(ValidationResult other)
        {
            IsIgnorable = other.IsIgnorable;
            Status = other.Status;
            Message = other.Message;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ResultOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Status) || e.PropertyName == nameof(Message) || e.PropertyName == nameof(IsIgnored))
            {
                Evaluate();
            }
        }

        private void Evaluate()
        {
            var counted = (_order ?? new List<string>()).Select(name => _results[name]).Where(result => !(result.IsIgnored && result.IsIgnorable)).ToList();
            var worst = counted.Count == 0 ? BackingStatus : counted.Max(result => result.Status);
            var message = counted.Count == 0 ? BackingMessage
                : counted.FirstOrDefault(result => result.Status == worst && result.Message != null)?.Message;
            if (Status != worst)
            {
                Status = worst;
            }

            if (Message != message)
            {
                Message = message;
            }
        }
    }
}
