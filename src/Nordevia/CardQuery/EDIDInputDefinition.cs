/*
 * An empty base for the analog and digital input definitions; its KnownType attributes let
 * DataContractSerializer accept either subtype where this base type is declared.
 */
using System;
using System.Runtime.Serialization;

namespace Nordevia.CardQuery
{
	[Serializable]
	[KnownType(typeof(EDIDAnalogInputDefinition))]
	[KnownType(typeof(EDIDDigitalInputDefinition))]
	public class EDIDInputDefinition
	{
		public EDIDInputDefinition()
		{
		}
	}
}
