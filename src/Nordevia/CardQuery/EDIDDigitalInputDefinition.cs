/*
 * The digital EDIDInputDefinition subtype; it adds only the IsVESADFP1XCompatible flag, which is
 * marshalled as one byte.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class EDIDDigitalInputDefinition : EDIDInputDefinition
	{
		private bool isVESADFP1XCompatible;

		public bool IsVESADFP1XCompatible
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.isVESADFP1XCompatible;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.isVESADFP1XCompatible = value;
			}
		}
	}
}
