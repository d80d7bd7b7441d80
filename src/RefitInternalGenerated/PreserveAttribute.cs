/*
 * Declares an internal Preserve attribute with AllMembers and Conditional flags, usable on most
 * kinds of member and excluded from code coverage. The Xamarin linker keeps code marked with an
 * attribute of this name.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;

namespace RefitInternalGenerated
{
	[ExcludeFromCodeCoverage]
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Struct)]
	sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;
		public bool Conditional;
	}
}
