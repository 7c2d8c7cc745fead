namespace EngineCommunication.Runtime
{
	using System;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	internal partial class DelegateBinder
	{
		internal delegate void ObjectCallback(object o);
		internal static Module module;

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void BindDelegates(int typemdt)
		{
			Type type = ResolveType(DelegateBinder.module, 33554432 + typemdt);
			FieldInfo[] fields = type.GetFields();
			for (int index = 0; index < fields.Length; index++)
			{
				FieldInfo field = fields[index];
				MethodInfo method = (MethodInfo) ResolveMethod(DelegateBinder.module, GetMetadataToken(field) + 100663296);
				SetFieldValue(field, null, (MulticastDelegate) CreateDelegate(type, method));
			}
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static DelegateBinder()
		{
			DelegateBinder.Initialize();
			DelegateBinder.module = (Module) GetManifestModule(GetTypeFromHandle(GetTypeHandle(33554543)).Assembly);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Type ResolveType(object module, int token)
		{
			return ((Module) module).ResolveType(token);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetMetadataToken(object member)
		{
			return ((MemberInfo) member).MetadataToken;
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ResolveMethod(object module, int token)
		{
			return ((Module) module).ResolveMethod(token);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object CreateDelegate(Type type, object method)
		{
			return Delegate.CreateDelegate(type, (MethodInfo) method);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetFieldValue(object field, object target, object value)
		{
			((FieldInfo) field).SetValue(target, value);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DelegateBinder()
		{
			Initialize();
			M5s4vmN72f9a9EtXQol(this);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
			hU4x3GePSuIEn9q1kR.Rul53eN1pQAkHhMgbS.UVgRc2Hzp3cnd();
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static RuntimeTypeHandle GetTypeHandle(int token)
		{
			return vYQwQOBpQKxv62YWdN.rEFd09n05jxDrTNC6b.OGXRc2glGxLtJ(token);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
		{
			return Type.GetTypeFromHandle(handle);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetManifestModule(object assembly)
		{
			return ((Assembly) assembly).ManifestModule;
		}
	}
}
