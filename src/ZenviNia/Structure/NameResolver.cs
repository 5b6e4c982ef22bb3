namespace ZenviNia.Structure
{
    /// <summary>
    /// Resolves what records refer to by number or name: Data is the model data being read,
    /// written or converted (the current model's when none is set).
    /// </summary>
    internal static class NameResolver
    {
        private static ModelData mData;
        internal static ModelData Data
        {
            get { return mData ?? ggGHUtil.CurrentModel.Data; }
            set { mData = value; }
        }
        /// <summary>Resolves against data until the answer is disposed, then against what was set before.</summary>
        internal static System.IDisposable Using(ModelData data)
        {
            Scope scope = new Scope(mData);
            mData = data;
            return scope;
        }
        private class Scope : System.IDisposable
        {
            private readonly ModelData mPrevious;
            internal Scope(ModelData previous) { mPrevious = previous; }
            public void Dispose() { mData = mPrevious; }
        }
        /// <summary>Names of materials as they are shared between models.</summary>
        internal static readonly NameLookup MaterialNames = new NameLookup();

        internal class NameLookup
        {
            /// <summary>The name without quotes and surrounding white space; "" for none.</summary>
            internal string Lookup(string name)
            {
                return string.IsNullOrEmpty(name) ? "" : name.Trim().Trim('"').Trim();
            }
        }
    }
}
