// Stands in for Mono.Android's Java.Lang.Object and Android.Runtime.ResourceIdManager.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // Library resource ids need no remapping in a single-assembly app.
        public static void UpdateIdValues()
        {
        }
    }
}
