
/*
 * Image reference whose Shape is derived from its size: setting Width or Height recomputes Shape
 * through CheckShape, and Shape can also be set directly.
 */
namespace Bellalix.Models.Channels
{
    public class PostImage
    {
        public string Url { get; set; }

        private int width;
        private int height;

        public int Width 
        {
            get
            {
                return this.width;
            }

            set
            {
                this.width = value;
                this.CheckShape();
            }
        }

        public int Height
        {
            get
            {
                return this.height;
            }

            set
            {
                this.height = value;
                this.CheckShape();
            }
        }
            
        
        public ImageShape Shape { get; set; }

        /// <summary>
        /// Works out the orientation by comparing the sides; for example, 800x600 gives Horizontal,
        /// 600x800 gives Vertical and 500x500 gives Square.
        /// </summary>
        private void CheckShape()
        {
            // While either side is zero or negative, Shape keeps its previous value; setting Width
            // first while Height is still 0 changes nothing until Height is set.
            if (this.width > 0 && this.height > 0)
            {
                if (this.width == this.height)
                {
                    this.Shape = ImageShape.Square;
                }
                else if (this.height > this.width)
                {
                    this.Shape = ImageShape.Vertical;
                }
                else
                {
                    this.Shape = ImageShape.Horizontal;
                }
            }
            
        }
    }
}
