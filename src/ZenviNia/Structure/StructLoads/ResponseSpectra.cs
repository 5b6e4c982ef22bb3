using Rhino.Geometry;

namespace ZenviNia.Structure
{
    namespace StructLoads
    {
        /// <summary>
        /// Class ResponseSpectra.
        /// Implements the <see cref="ZenviNia.Structure.StructObj" />
        /// </summary>
        /// <see cref="ZenviNia.Structure.StructObj" />
        public class ResponseSpectra : StructObj
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ResponseSpectra"/> class.
            /// </summary>
            public ResponseSpectra() : base()
            {
            }
            /// <summary>
            /// Initializes a new instance of the <see cref="ResponseSpectra" /> class.
            /// </summary>
            /// <param name="other">The spectrum to copy.</param>
            public ResponseSpectra(ResponseSpectra other) : base(other)
            {
            }
            /// <summary>
            /// Initializes a new instance of the <see cref="ResponseSpectra" /> class.
            /// </summary>
            /// <param name="id">The identifier.</param>
            /// <param name="name">The name.</param>
            public ResponseSpectra(int id, string name) : base(id, name)
            {
            }
        }
    }
}
