/*
 * Exposes AutoMapper's internal ReflectionHelper operations, along with a few plain reflection
 * reads, through methods that take loosely typed object arguments. Most public methods forward to
 * an internal Invoke or Read counterpart, which casts each object argument to its concrete
 * reflection or AutoMapper type and calls ReflectionHelper. GetMemberPath, GetDefinedTypes and
 * IsConstructedGenericType do their work directly instead. Every method is marked NoInlining, so
 * the JIT keeps each one as its own call frame. No state is held, and a wrongly typed argument
 * fails with an InvalidCastException at run time rather than at compile time.
 */
using System;
using AutoMapper;
using AutoMapper.Internal;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Mapping.Extensions
{
    internal static class ReflectionExtensions
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object GetDefaultValue(this object parameter)
		{
			return ReadDefaultValue(parameter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object MapMember(this object context, object member, object value, object destination)
		{
			return InvokeMapMemberWithArgs(context, member, value, destination);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object MapMember(this object context, object member, object value)
		{
			return InvokeMapMember(context, member, value);
		}

		/// <summary>
		/// Overloads are chosen by static type, so a Type held in an object variable binds here
		/// rather than to the Type overload below, and it reaches ReflectionHelper's object
		/// overload.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsDynamic(this object obj)
		{
			return InvokeIsDynamic(obj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsDynamic(this Type type)
		{
			return InvokeIsDynamicType(type);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetMemberValue(this object propertyOrField, object target, object value)
		{
			InvokeSetMemberValue(propertyOrField, target, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object GetMemberValue(this object propertyOrField, object target)
		{
			return InvokeGetMemberValue(propertyOrField, target);
		}

		/// <summary>
		/// This is not an extension method. fullMemberName must be a string or null, because any
		/// other type throws at the cast before ReflectionHelper is reached.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<MemberInfo> GetMemberPath(Type type, object fullMemberName)
        {
            return ReflectionHelper.GetMemberPath(type, (string)fullMemberName);
        }

		/// <summary>
		/// InvokeGetFieldOrProperty returns the member typed as object, so it is cast back to
		/// MemberInfo here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static MemberInfo GetFieldOrProperty(this object expression)
		{
			return (MemberInfo)InvokeGetFieldOrProperty(expression);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static MemberInfo FindProperty(object lambdaExpression)
        {
            return (MemberInfo)InvokeFindProperty(lambdaExpression);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Type GetMemberType(this object memberInfo)
		{
			return InvokeGetMemberType(memberInfo);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Type ReplaceItemType(this Type targetType, Type oldType, Type newType)
		{
			return InvokeReplaceItemType(targetType, oldType, newType);
		}

		/// <summary>
		/// The argument must be an Assembly, and a null argument throws NullReferenceException when
		/// DefinedTypes is read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IEnumerable<TypeInfo> GetDefinedTypes(this object assembly)
		{
			return ((Assembly)assembly).DefinedTypes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool HasDefaultValue(this object parameter)
		{
			return InvokeHasDefaultValue(parameter);
		}

        /// <summary>
        /// This lets the Type property of the same name be called with method syntax. It is true
        /// only for generic types whose type arguments are all supplied, for example
        /// List&lt;int&gt; but not List&lt;&gt;.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsConstructedGenericType(this Type type)
		{
			return type.IsConstructedGenericType;
		}

		/// <summary>
		/// This backs GetDefaultValue, and its argument must be a ParameterInfo.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadDefaultValue(object parameter)
		{
			return ReflectionHelper.GetDefaultValue((ParameterInfo)parameter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object InvokeMapMemberWithArgs(object context, object member, object value, object destination)
		{
			// Argument order is context, member, then the two passed-through values; swapping
			// context and member fails at the casts.
			return ReflectionHelper.MapMember((ResolutionContext)context, (MemberInfo)member, value, destination);
		}

		/// <summary>
		/// This is the three-argument form of the mapping above, called without a destination
		/// value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object InvokeMapMember(object context, object member, object value)
		{
			return ReflectionHelper.MapMember((ResolutionContext)context, (MemberInfo)member, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool InvokeIsDynamic(object obj)
		{
			return ReflectionHelper.IsDynamic(obj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool InvokeIsDynamicType(Type type)
		{
			return ReflectionHelper.IsDynamic(type);
		}

		/// <summary>
		/// The member argument must be a MemberInfo, while target and value are passed through
		/// without any cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InvokeSetMemberValue(object propertyOrField, object target, object value)
		{
			ReflectionHelper.SetMemberValue((MemberInfo)propertyOrField, target, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object InvokeGetMemberValue(object propertyOrField, object target)
		{
			return ReflectionHelper.GetMemberValue((MemberInfo)propertyOrField, target);
		}

		/// <summary>
		/// The argument must be a LambdaExpression, so a bare MemberExpression or any other
		/// non-lambda Expression fails the cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object InvokeGetFieldOrProperty(object expression)
		{
			return ReflectionHelper.GetFieldOrProperty((LambdaExpression)expression);
		}

		/// <summary>
		/// The same LambdaExpression cast rule applies here, and the object result is cast to
		/// MemberInfo again by FindProperty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object InvokeFindProperty(object lambdaExpression)
		{
			return ReflectionHelper.FindProperty((LambdaExpression)lambdaExpression);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type InvokeGetMemberType(object memberInfo)
		{
			return ReflectionHelper.GetMemberType((MemberInfo)memberInfo);
		}

		/// <summary>
		/// All three arguments are already Types, so this path performs no casts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type InvokeReplaceItemType(Type targetType, Type oldType, Type newType)
		{
			return ReflectionHelper.ReplaceItemType(targetType, oldType, newType);
		}

		/// <summary>
		/// Unlike its sibling Invoke methods, this reads ParameterInfo.HasDefaultValue directly
		/// instead of calling ReflectionHelper, and a null parameter throws NullReferenceException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool InvokeHasDefaultValue(object parameter)
		{
			return ((ParameterInfo)parameter).HasDefaultValue;
		}
    }
}
