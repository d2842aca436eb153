// Stand-in for the Welririx platform: component creation and the host-side registry of customer events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.Core
{
    /// <summary>A customer event: gets the arguments of the caller and sets its answer.</summary>
    public delegate Result SpecificEvent(IAccessUserBase user, ref object value, object[] args);

    public static class ServerApplication
    {
        private static readonly Dictionary<int, SpecificEvent> m_events = new Dictionary<int, SpecificEvent>();

        /// <summary>Loads the Welririx assemblies of the program's folder, as the host loads its plug-ins.</summary>
        static ServerApplication()
        {
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Welririx*.dll"))
                Assembly.LoadFrom(dll);
        }

        /// <summary>Finds a class by its full name in any loaded assembly.</summary>
        public static Type FindType(string typeName)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(typeName, false))
                .FirstOrDefault(t => t != null);
        }

        /// <summary>Creates the named class and hands it the user (and the connection of a parent component).</summary>
        public static object NewComponent(string typeName, object parent, IAccessUserBase user)
        {
            Type type = FindType(typeName);
            if (type == null)
                throw new TypeLoadException("No class named " + typeName);

            object component = Activator.CreateInstance(type);
            BusinessComponent bc = component as BusinessComponent;
            if (bc != null)
                bc.Initialize(user, parent as BusinessComponent);
            return component;
        }

        public static int GetInt(object value)
        {
            return Converter.CastToInt(value);
        }

        public static void RegisterSpecificEvent(int eventNo, SpecificEvent handler)
        {
            m_events[eventNo] = handler;
        }

        /// <summary>Runs the customer event registered under the number; none registered gives NoDataFound.</summary>
        public static Result InvokeSpecificEvent(int eventNo, IAccessUserBase user, ref object value, params object[] args)
        {
            SpecificEvent handler;
            if (!m_events.TryGetValue(eventNo, out handler))
                return Result.NoDataFound;
            return handler(user, ref value, args);
        }
    }

    public static class Converter
    {
        public static int CastToInt(object value)
        {
            return value == null || value is DBNull || value.ToString() == "" ? 0 : Convert.ToInt32(value);
        }

        public static double CastToDouble(object value)
        {
            return value == null || value is DBNull || value.ToString() == "" ? 0.0 : Convert.ToDouble(value);
        }

        public static string CastToString(this object value)
        {
            return value == null || value is DBNull ? "" : value.ToString();
        }
    }

    public static class NullDefault
    {
        public static readonly DateTime DateTimeDefault = DateTime.MinValue;
    }
}
