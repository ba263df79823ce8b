/*
 * A spinnable character that can be attached to a track piece.
 */
using Imagine.Mercury;

namespace Imagine.Mercury
{
	public interface ICharacterManager : ISpinnable
	{
		void AttachToTrackPiece(ITrackPiece trackPiece);
	}
}
