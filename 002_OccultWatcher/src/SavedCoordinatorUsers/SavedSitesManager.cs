/*
 * Stores and restores a list of SavedSite objects in coordinatedSites.dat in the application's
 * base directory, using BinaryFormatter. The file holds a site count followed by that many
 * serialized sites, so SaveUserSites and LoadUserSites must keep the same layout. When loading,
 * every type named in the stream is resolved through SavedSiteBinder, which accepts only
 * primitives, a few simple value types, OccultWatcher assemblies and the core generic collections,
 * and throws for anything else.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;

namespace OccultWatcher.SavedCoordinatorUsers
{
    public static class SavedSitesManager
    {
        public static List<SavedSite> LoadUserSites()
        {
            List<SavedSite> sites = new List<SavedSite>();

            string internalPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "coordinatedSites.dat");
            if (File.Exists(internalPath))
            {
                try
                {
                    using (FileStream stream = new FileStream(internalPath, FileMode.Open, FileAccess.Read))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        // The binder is set only for reading, so each type name in the stream
                        // passes through BindToType before an object is built.
                        formatter.Binder = new SavedSiteBinder();
                        // The leading count written by SaveUserSites tells the loop exactly how
                        // many sites follow.
                        int count = (int)formatter.Deserialize(stream);
                        for (int i = 0; i < count; i++)
                        {
                            SavedSite site = (SavedSite)formatter.Deserialize(stream);
                            sites.Add(site);
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            // Any read, cast or binder failure is swallowed, so callers get the sites read before
            // the failure, or an empty list when the file is missing.
            return sites;
        }

        public static void SaveUserSites(List<SavedSite> sitesToSave)
        {
            string internalPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "coordinatedSites.dat");
            try
            {
                // FileMode.Create replaces any earlier file; errors are only traced, so the caller
                // is not told when saving fails.
                using (FileStream stream = new FileStream(internalPath, FileMode.Create, FileAccess.Write))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, sitesToSave.Count);
                    foreach (SavedSite site in sitesToSave)
                    {
                        formatter.Serialize(stream, site);
                    }
                    stream.Flush();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        private sealed class SavedSiteBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // With false, Type.GetType returns null for an unknown name instead of throwing,
                // and that case is rejected like a disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowedType(type))
                    throw new SerializationException("Unexpected type in saved sites file: " + typeName);
                return type;
            }

            private static bool IsAllowedType(Type type)
            {
                if (type.IsArray)
                    return IsAllowedType(type.GetElementType());

                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowedType(argument))
                            return false;
                    }
                    // A closed generic has its arguments checked first and then its open
                    // definition, so List<SavedSite> passes only if both SavedSite and List<>
                    // pass.
                    type = type.GetGenericTypeDefinition();
                }

                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) ||
                    type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(Nullable<>))
                    return true;

                // Any type from an assembly whose name starts with OccultWatcher, ignoring case,
                // is accepted.
                if (type.Assembly.GetName().Name.StartsWith("OccultWatcher", StringComparison.OrdinalIgnoreCase))
                    return true;

                // Otherwise only types in the core library's System.Collections.Generic namespace
                // pass, such as List<>.
                return type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic";
            }
        }
    }
}
