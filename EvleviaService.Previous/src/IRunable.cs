// <summary>
// Defines the <see cref="IRunable" />
// </summary>
namespace EvleviaService
{
    /// <summary>
    /// Defines the <see cref="IRunable" />
    /// </summary>
    public interface IRunable
    {
        /// <summary>
        /// The Run
        /// </summary>
        /// <param name="setupForTesting">The setupForTesting<see cref="bool"/></param>
        void Run(bool setupForTesting);
    }
}
