using System.Collections.Generic;

namespace PrileLin
{
	/// <summary>
	/// One .lda layout as NAFile.GetLayoutData reads it and NALayOut builds it: the textures it uses
	/// (in file order, the order NALayOut loads their materials in), its parts, and the images of its
	/// buttons. A part whose buttonID is 0 or more is a button using ButtonLists[buttonID]; a
	/// negative one is a plain mesh.
	/// A part record maps as: texName -> textureID (index of the texture of that name), posX/posY ->
	/// x/y, sizeX/sizeY -> w/h, offsetX/offsetY -> u/v (the image's place in the texture), uvSizeX/Y ->
	/// sx/sy (scale), depth -> priority (z), the last short -> buttonID. Rotation, divisions and the
	/// depth-test byte are not used. A button record gives onU/onV (pressed image) from left/top and
	/// ngU/ngV (disabled image) from right/bottom. Every part starts visible.
	/// </summary>
	public class LayoutData
	{
		public class TextureList
		{
			public string	file;
		}

		public class TextureData
		{
			public short	textureID;
			public short	buttonID;
			public int		x;
			public int		y;
			public short	u;
			public short	v;
			public short	w;
			public short	h;
			public float	sx;
			public float	sy;
			public bool		visible = true;
			public short	priority;
		}

		public class ButtonList
		{
			public short	onU;
			public short	onV;
			public short	ngU;
			public short	ngV;
		}

		public List<TextureList>	TextureLists	= new List<TextureList>();
		public List<TextureData>	TextureDatas	= new List<TextureData>();
		public List<ButtonList>		ButtonLists		= new List<ButtonList>();

		public void AddTextureList( byte idx, string texName )
		{
			TextureList list = new TextureList();
			list.file = texName;
			TextureLists.Add( list );
		}

		public void AddTextureData( string texName, int posY, int posX, short rotate, byte depth, short sx, short sy, short px, short py, short divX, short divY, float uSize, float vSize, bool depthTest, short annex )
		{
			TextureData data = new TextureData();
			data.textureID	= (short)TextureLists.FindIndex( t => t.file == texName );
			data.buttonID	= annex;
			data.x			= posX;
			data.y			= posY;
			data.u			= px;
			data.v			= py;
			data.w			= sx;
			data.h			= sy;
			data.sx			= uSize;
			data.sy			= vSize;
			data.priority	= depth;
			TextureDatas.Add( data );
		}

		public void AddButtonList( byte cameraBitMask, short left, short top, short right, short bottom )
		{
			ButtonList button = new ButtonList();
			button.onU = left;
			button.onV = top;
			button.ngU = right;
			button.ngV = bottom;
			ButtonLists.Add( button );
		}
	}
}
