namespace ZenviNia.Ifc
{
   /// <summary>File helpers of the IFC export.</summary>
   public static class UtilityIFC
   {
      /// <summary>Asks the user where to save an IFC file; empty when cancelled.</summary>
      public static string SeekSavePath()
      {
         Rhino.UI.SaveFileDialog dlg = new Rhino.UI.SaveFileDialog() { Filter = "IFC (*.ifc)|*.ifc", DefaultExt = "ifc" };
         return dlg.ShowSaveDialog() ? dlg.FileName : "";
      }
   }
}
