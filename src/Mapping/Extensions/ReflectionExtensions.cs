using System;
using AutoMapper;
using AutoMapper.Internal;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Mapping.Extensions
{
    /// <summary>
    /// Every member is NoInlining and typed as object, so callers pass untyped values; each wrapper
    /// casts to the real type, and a wrong argument type throws InvalidCastException at the cast,
    /// not at the call site.
    /// </summary>
    internal static class ReflectionExtensions
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object GetDefaultValue(this object a)
		{
			return ReadDefaultValue(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object MapMember(this object a, object o, object x, object y)
		{
			return InvokeMapMemberWithArgs(a, o, x, y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object MapMember(this object a, object o, object x)
		{
			return InvokeMapMember(a, o, x);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsDynamic(this object a)
		{
			return InvokeIsDynamic(a);
		}

		/// <summary>
		/// Overload chosen for a static Type argument; an object holding a Type binds to the object
		/// overload.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsDynamic(this Type a)
		{
			return InvokeIsDynamicType(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetMemberValue(this object a, object o, object x)
		{
			InvokeSetMemberValue(a, o, x);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object GetMemberValue(this object a, object o)
		{
			return InvokeGetMemberValue(a, o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<MemberInfo> GetMemberPath(Type a, object o)
        {
            return ReflectionHelper.GetMemberPath(a, (string)o);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static MemberInfo GetFieldOrProperty(this object a)
		{
			return (MemberInfo)InvokeGetFieldOrProperty(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static MemberInfo FindProperty(object a)
        {
            return (MemberInfo)InvokeFindProperty(a);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Type GetMemberType(this object a)
		{
			return InvokeGetMemberType(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Type ReplaceItemType(this Type a, Type o, Type x)
		{
			return InvokeReplaceItemType(a, o, x);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IEnumerable<TypeInfo> GetDefinedTypes(this object a)
		{
			// The receiver must be an Assembly; the cast fails for any other object, and a null
			// receiver throws NullReferenceException when DefinedTypes is read.
			return ((Assembly)a).DefinedTypes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool HasDefaultValue(this object a)
		{
			return InvokeHasDefaultValue(a);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsConstructedGenericType(this Type a)
		{
			return a.IsConstructedGenericType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadDefaultValue(object a)
		{
			return ReflectionHelper.GetDefaultValue((ParameterInfo)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object InvokeMapMemberWithArgs(object a, object o, object x, object y)
		{
			// Argument order is context, member, then the two passed-through values; swapping a
			// and o fails at the casts.
			return ReflectionHelper.MapMember((ResolutionContext)a, (MemberInfo)o, x, y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object InvokeMapMember(object a, object o, object x)
		{
			return ReflectionHelper.MapMember((ResolutionContext)a, (MemberInfo)o, x);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool InvokeIsDynamic(object a)
		{
			return ReflectionHelper.IsDynamic(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool InvokeIsDynamicType(Type type)
		{
			return ReflectionHelper.IsDynamic(type);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InvokeSetMemberValue(object a, object o, object x)
		{
			// The member comes first and the target object second, the reverse of the extension
			// receiver order a reader might expect.
			ReflectionHelper.SetMemberValue((MemberInfo)a, o, x);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object InvokeGetMemberValue(object a, object o)
		{
			return ReflectionHelper.GetMemberValue((MemberInfo)a, o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object InvokeGetFieldOrProperty(object a)
		{
			return ReflectionHelper.GetFieldOrProperty((LambdaExpression)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object InvokeFindProperty(object a)
		{
			return ReflectionHelper.FindProperty((LambdaExpression)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type InvokeGetMemberType(object a)
		{
			return ReflectionHelper.GetMemberType((MemberInfo)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type InvokeReplaceItemType(Type targetType, Type oldType, Type newType)
		{
			return ReflectionHelper.ReplaceItemType(targetType, oldType, newType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool InvokeHasDefaultValue(object a)
		{
			// Reads the flag directly from ParameterInfo rather than through ReflectionHelper; the
			// receiver must be a ParameterInfo.
			return ((ParameterInfo)a).HasDefaultValue;
		}
    }
}
