namespace Lime.Unity
{
	using System;
	
	/// <summary>
	/// <see cref="T:NotNullAttribute"/> indicates that parameter value should be not null.
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate | AttributeTargets.ReturnValue, 
		AllowMultiple = true, Inherited = false)]
	public class NotNullAttribute : Attribute
	{
		/// <summary>
		/// Marker attribute with no runtime behaviour; it only documents intent for tools and
		/// readers.
		/// </summary>
		public NotNullAttribute()
		{
		}
	}
    
	/// <summary>
	/// <see cref="T:NullableAttribute"/> indicates that parameter can be null.
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate | AttributeTargets.ReturnValue, 
		AllowMultiple = true, Inherited = false)]
	public sealed class NullableAttribute : Attribute
	{
		/// <summary>
		/// Counterpart marker stating the value may be null.
		/// </summary>
		public NullableAttribute()
		{
		}
	}
}
