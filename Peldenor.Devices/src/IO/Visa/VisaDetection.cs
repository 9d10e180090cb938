using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using Ivi.Visa.Interop;

namespace Peldenor.Devices.IO.Visa
{
    /// <summary>
    /// Provides methods for detecting a VISA implementation via the NI-VISA COM interface.
    /// </summary>
    public static class VisaDetection
    {
        private static bool? isVisaAvailable;

        /// <summary>
        /// Gets whether a VISA implementation is available.
        /// </summary>
        public static bool IsVisaAvailable
        {
            get
            {
                if (!isVisaAvailable.HasValue)
                {
                    isVisaAvailable = false;
                    // COM activation exists only under the .NET Framework on Windows; under Mono it aborts the runtime.
                    if (Environment.OSVersion.Platform != PlatformID.Win32NT || Type.GetType("Mono.Runtime") != null)
                        return false;
                    try
                    {
                        ResourceManager resourceManager 
                            = (ResourceManager)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("DB8CBF1C-D6D3-11D4-AA51-00A024EE30BD")));
                        if (resourceManager.SpecVersion > 0)
                            isVisaAvailable = true;
                    }
                    catch (Exception ex)
                    {
                        if (ex is IOException || ex is COMException)
                            isVisaAvailable = false;
                        else
                            throw;
                    }
                }
                return isVisaAvailable.Value;
            }
        }

        /// <summary>
        /// Gets the names of the resources matching the specified expression.
        /// </summary>
        /// <param name="expression">An expression describing the resources to find.</param>
        /// <returns>An enumerable object representing resource names.</returns>
        public static IEnumerable<string> FindResourceNames(string expression)
        {
            try
            {
                ResourceManager resourceManager
                    = (ResourceManager)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("DB8CBF1C-D6D3-11D4-AA51-00A024EE30BD")));
                return resourceManager.FindRsrc(expression);
            }
            catch (COMException ex)
            {
                if (ex.ErrorCode == unchecked((int)0x8002000B))
                    return Enumerable.Empty<string>();
                else
                    throw;
            }
        }

        /// <summary>
        /// Gets the names of the resources matching an expression that matches all resources.
        /// </summary>
        /// <returns>An enumerable object representing resource names.</returns>
        public static IEnumerable<string> FindResourceNames()
        {
            return FindResourceNames("?*");
        }
    }
}
