using System;
using System.ComponentModel;

namespace Nordevia.CardQuery
{
	/// <summary>
	/// One network setting of a processing card. Raises "IsValid" when its validity changes.
	/// </summary>
	[Serializable]
	public class JALNOVIOCardIPConfig : INotifyPropertyChanged
	{
		private bool isValid;

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		public bool IsValid
		{
			get
			{
				return this.isValid;
			}
			set
			{
				this.isValid = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsValid)));
			}
		}

		public JALNOVIOCardIPConfig()
		{
		}
	}
}
