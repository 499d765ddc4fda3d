/*
 * Builds quad transforms for nine-slice layouts in a unit square. Each matrix is a translation to
 * a rectangle's midpoint multiplied by a scaling by its size. NineSlices cuts the square into nine
 * rectangles from four border thicknesses. ScaleRectangles turns given rectangles into matrices
 * with extra size factors, BordersToQuads builds four edge matrices from eight border values, and
 * the rect helpers make one matrix from edge coordinates. All methods are static and share no
 * state.
 */
#region using

using System;
using VL.Lib.Collections;
using Xenko.Core.Mathematics;

#endregion using

namespace  _VVVV_Transform_NineSlice_.VVVV.Transform.NineSliceUtils
{
  
  public class _Operations_
  {
    //Transforms a rectangle into quad objects with the size of the rectangle
    public static Matrix RectToCenterQuad(System.Single Top,
                                          System.Single Right,
                                          System.Single Bottom,
                                          System.Single Left,
                                          out RectangleF R)
    {
    	// Here Top, Right, Bottom and Left are edge coordinates, not thicknesses. For Top=0.1,
    	// Right=0.9, Bottom=0.5 and Left=0.3, R is (0.3, 0.1, 0.6, 0.4) and the translation is
    	// (0.6, 0.3).
    	R = new RectangleF(Left,
    	                   Top,
    	                   Right - Left,
    	                   Bottom - Top);
    	var M=Matrix.Translation((Left + Right) * 0.5f, (Top + Bottom) * 0.5f, 0)*Matrix.Scaling(R.Width, R.Height, 1);
        return M;
    }
    
    /// <summary>
    /// Top, Right, Bottom and Left are border thicknesses within the unit square. Rectangles and
    /// matrices are added in the same order, row by row from top-left to bottom-right, so index i
    /// of the result matches index i of Matrices.
    /// </summary>
    public static Spread<RectangleF> NineSlices(System.Single Top,
                                        System.Single Right,
                                        System.Single Bottom,
                                        System.Single Left,
                                        out Spread<Matrix> Matrices)
    {
    	var outRs=new SpreadBuilder<RectangleF>(9);
    	var outMs=new SpreadBuilder<Matrix>(9);
    	var origin=default(Vector2);
    	var t=new RectangleF(origin.X,origin.Y,Left,Top);
    	var tm=Matrix.Translation((Left + 0) * 0.5f,         (Top + 0) * 0.5f,     0) *
    		   Matrix.Scaling(t.Width, t.Height, 1);    	
    	outRs.Add(t);
    	outMs.Add(tm);
    	// The middle column starts at Left and spans 1-Right-Left. With Left=0.2 and Right=0.1 it
    	// is 0.7 wide and its translation x is (0.2+0.9)*0.5 = 0.55. If Left+Right exceeds 1, this
    	// width is negative.
    	t=new RectangleF((Left+0),origin.Y,(1-Right-Left),Top);
    	tm=Matrix.Translation((Left + 1 - Right) * 0.5f,     (Top + 0) * 0.5f,     0) *
    		   Matrix.Scaling(t.Width, t.Height, 1);    	
    	outRs.Add(t);
    	outMs.Add(tm);
    	// The right column begins at 1-Right, so its translation x is the mean of 1-Right and 1.
    	t=new RectangleF((1-Right),origin.Y,Right,Top);
    	tm=Matrix.Translation((1 - Right + 1) * 0.5f,     (Top + 0) * 0.5f,     0) *
    		   Matrix.Scaling(t.Width, t.Height, 1);
    	outRs.Add(t);
    	outMs.Add(tm);
    	
    	// The middle row starts at Top and has height 1-Bottom-Top, which mirrors the middle
    	// column.
    	t=new RectangleF(origin.X,(Top+0),Left,(1-Bottom-Top));
    	tm=Matrix.Translation((Left + 0) * 0.5f,         (Top + 1 - Bottom) * 0.5f, 0) *
    		   Matrix.Scaling(t.Width, t.Height, 1);    	
    	outRs.Add(t);
    	outMs.Add(tm);
    	t=new RectangleF((Left+0),(Top),1-Right-Left,1-Bottom-Top);
    	tm=Matrix.Translation((Left + 1 - Right) * 0.5f, (Top + 1 - Bottom) * 0.5f, 0) *
    		   Matrix.Scaling(t.Width, t.Height, 1);
    	outRs.Add(t);
    	outMs.Add(tm);
    	t=new RectangleF((1-Right),(Top),Right,(1-Bottom-Top));
    	tm=Matrix.Translation((1 - Right + 1) * 0.5f,   (Top + 1 - Bottom) * 0.5f, 0) *
    		   Matrix.Scaling(t.Width, t.Height, 1);
    	outRs.Add(t);
    	outMs.Add(tm);
    	t=new RectangleF(origin.X,(1-Bottom),Left,Bottom);
    	tm=Matrix.Translation((Left + 0) * 0.5f,         (1 - Bottom + 1) * 0.5f, 0) *
    		   Matrix.Scaling(t.Width, t.Height, 1);    	
    	outRs.Add(t);
    	outMs.Add(tm);
    	t=new RectangleF((Left+0),(1-Bottom),1-Right-Left,Bottom);
    	tm=Matrix.Translation((Left + 1 - Right) * 0.5f, (1 - Bottom + 1) * 0.5f, 0) *
    		   Matrix.Scaling(t.Width, t.Height, 1);
    	outRs.Add(t);
    	outMs.Add(tm);
    	t=new RectangleF((1-Right),(1-Bottom),Right,Bottom);
    	tm=Matrix.Translation((1 - Right + 1) * 0.5f,   (1 - Bottom + 1) * 0.5f, 0) *
    		   Matrix.Scaling(t.Width, t.Height, 1);
    	outRs.Add(t);
    	outMs.Add(tm);
    	
    	// Both builders become spreads only after all nine adds, so each output holds exactly nine
    	// entries.
    	Matrices=outMs.ToSpread();
    	
        return outRs.ToSpread();
    }
    
    public static Spread<Matrix> ScaleRectangles(Spread<RectangleF> Rectangles, float Width, float Height)
    {
    	var outMs=new SpreadBuilder<Matrix>(Rectangles.Count);
    	foreach(var r in Rectangles){
    		// Width and Height multiply only the scaling, not the translation. An empty input
    		// yields an empty spread.
    		outMs.Add(Matrix.Translation(r.X+r.Width*0.5f,r.Y+r.Height*0.5f,0)*
    		          Matrix.Scaling(r.Width*Width, r.Height*Height, 1));
    	}
    	
        return outMs.ToSpread();
    }
    
    /// <summary>
    /// Builds four matrices in the order top, left, bottom, right. The braces scope W, H and t so
    /// that each block can reuse those names.
    /// </summary>
    public static Spread<Matrix> BordersToQuads(System.Single H1, System.Single W1, 
    	                                        System.Single H2, System.Single W2, 
    	                                        System.Single H3, System.Single W3,
                                                System.Single H4, System.Single W4){
    	var outMs=new SpreadBuilder<Matrix>(4);
    	{var W=(W1+W2+W3+W4)/4;
    	// The top quad's height is H1+H2, and it is translated by half that in y. With H1=H2=0.1,
    	// H is 0.2 and y is 0.1. Its width is the mean of the four W values.
    	var H=(H1+H2);
    	var t=Matrix.Translation((W1+(W2+W3)*0.5f+W4)/4,H*0.5f,0)*
    		   Matrix.Scaling(W,H,1);
    	outMs.Add(t);}
    	{var W=(W1+W4);
    	var H=(H2+H3+H4+H1)/4;
    	var t=Matrix.Translation(W*0.5f,(H1+(H2+H3)*0.5f+H4)/4,0)*
    		   Matrix.Scaling(W,H,1);
    	outMs.Add(t);}
    	{var W=(W1+W2+W3+W4)/4;
    	var H=(H3+H4);
    	// The bottom quad mirrors the top one: it uses H3+H4 and measures its y from 1.
    	var t=Matrix.Translation((W1+(W2+W3)*0.5f+W4)/4,1-H*0.5f,0)*
    		   Matrix.Scaling(W,H,1);
    	outMs.Add(t);}
    	{var W=(W2+W3);
    	var H=(H2+H3+H4+H1)/4;
    	// The right quad uses W2+W3 and is placed at 1 minus half that width, which mirrors the
    	// left quad.
    	var t=Matrix.Translation(1-W*0.5f,(H1+(H2+H3)*0.5f+H4)/4,0)*
    		   Matrix.Scaling(W,H,1);
    	outMs.Add(t);}
        return outMs.ToSpread();
      }

    //Transforms a rectangle into quad objects with the size of the rectangle
    public static Matrix RectToQuad(System.Single Top,
                                    System.Single Right,
                                    System.Single Bottom,
                                    System.Single Left,
                                    out RectangleF R)
    {
    	// Gives the same rectangle and matrix as RectToCenterQuad, because only the order of the
    	// summed terms differs.
    	R = new RectangleF(Left,
    	                   Top,
    	                   Right - Left,
    	                   Bottom - Top);
    	var M=Matrix.Translation((Right + Left) * 0.5f, (Top + Bottom) * 0.5f, 0)*Matrix.Scaling(R.Width, R.Height, 1);
        return M;
    }
  }
}
