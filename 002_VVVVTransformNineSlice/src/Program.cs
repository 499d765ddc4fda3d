/*
 * Starts the VL application inside a Windows Forms host, handing it delegates that create the
 * application and run it, then blocks in Run until the app ends.
 */
using System;
using System.Windows.Forms;
using VL.Core;

sealed class Program
{
    /// <summary>
    /// Windows Forms needs a single-threaded apartment on its UI thread.
    /// </summary>
    [System.STAThreadAttribute]
    public static void Main()
    {
        // The using block disposes the host once Run returns.
        using (var host = new VL.App.WindowsForms.WindowsFormsAppHost<_VVVV_Transform_NineSlice_.VVVV.Transform.VVVV_Transform_NineSliceApplication_P8XhZVOEYxoM5dZbnMFS4x>
                (c => _VVVV_Transform_NineSlice_.VVVV.Transform.VVVV_Transform_NineSliceApplication_P8XhZVOEYxoM5dZbnMFS4x.Create(c), s => _VVVV_Transform_NineSlice_.VVVV.Transform.VVVV_Transform_NineSliceApplication_P8XhZVOEYxoM5dZbnMFS4x.__RunVVVV_Transform_NineSliceApplication(s)))
        {
            host.Run();
        }
    }
}
