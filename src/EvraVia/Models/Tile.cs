/*
 * A tile's only state is IsActive, which a touch flips and Reset clears to false.
 */
namespace EvraVia.Models
{
    public class Tile
	{
		public Tile(bool isActive = false)
		{
			this.IsActive = isActive;
		}

        public bool IsActive { get; private set; }

        public void OnTouched()
        {
            IsActive = !IsActive;
        }

		public void Reset()
		{
			IsActive = false;
		}
    }
}
