/*
 * Loads an implementation of an interface from plugin assemblies by scanning the "*.dev.dll" files
 * in a fixed directory and creating the first type that implements it.
 */
using System;
using System.IO;
using System.Reflection;

namespace DrateVex.Common
{
    internal class PluginHelper
    {
        internal static T Load<T>() where T : class
        {
            return Load<T>(@"\FlashDisk\DrateVex\_dll", "*.dev.dll");
        }
        private static T Load<T>(string path, string searchPattern) where T : class
        {
            Exception lastException = null;

            // A missing directory throws here, outside the per-file try.
            string[] files = Directory.GetFiles(path, searchPattern);

            foreach (string file in files)
            {
                try
                {
                    Assembly assembly = Assembly.LoadFrom(file);

                    foreach (Type type in assembly.GetTypes())
                    {
                        foreach (Type i in type.GetInterfaces())
                        {
                            // Interfaces are matched by full name, not by type identity.
                            if (i.FullName == typeof(T).FullName)
                            {
                                try
                                {
                                    // The first instance created is returned at once, and any
                                    // earlier failures are ignored.
                                    return Activator.CreateInstance(type) as T;
                                }
                                catch (Exception x)
                                {
                                    lastException = x;
                                }
                            }
                        }
                    }
                }
                catch (Exception x)
                {
                    lastException = x;
                    Log.Exception(lastException);
                }
            }

            // With no match, the last load or creation failure is rethrown; if nothing failed,
            // null is returned.
            if (lastException != null)
                throw lastException;

            return default(T);
        }
    }
}
