namespace ZalbeVel.Properties {
    /// <summary>Strongly typed access to the images in Resources.resx (as ResGen /str would write it).</summary>
    internal static class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
            => resourceMan ??= new global::System.Resources.ResourceManager("ZalbeVel.Properties.Resources", typeof(Resources).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static global::System.Drawing.Bitmap AsIcon => (global::System.Drawing.Bitmap)ResourceManager.GetObject("AsIcon", Culture);

        internal static global::System.Drawing.Bitmap Ebenenwinkel => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Ebenenwinkel", Culture);

        internal static global::System.Drawing.Bitmap BamAPPicon => (global::System.Drawing.Bitmap)ResourceManager.GetObject("BamAPPicon", Culture);

        internal static global::System.Drawing.Bitmap Bandlayout => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Bandlayout", Culture);

        internal static global::System.Drawing.Bitmap DimOption => (global::System.Drawing.Bitmap)ResourceManager.GetObject("DimOption", Culture);

        internal static global::System.Drawing.Bitmap DimRot => (global::System.Drawing.Bitmap)ResourceManager.GetObject("DimRot", Culture);

        internal static global::System.Drawing.Bitmap Farbe => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Farbe", Culture);

        internal static global::System.Drawing.Bitmap HilfsobjektschalterModusAus => (global::System.Drawing.Bitmap)ResourceManager.GetObject("HilfsobjektschalterModusAus", Culture);

        internal static global::System.Drawing.Bitmap HilfsobjektschalterModusEin => (global::System.Drawing.Bitmap)ResourceManager.GetObject("HilfsobjektschalterModusEin", Culture);

        internal static global::System.Drawing.Bitmap HoleOutlineMerge => (global::System.Drawing.Bitmap)ResourceManager.GetObject("HoleOutlineMerge", Culture);

        internal static global::System.Drawing.Bitmap Info_BAM_Inter => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Info_BAM_Inter", Culture);

        internal static global::System.Drawing.Bitmap Loch => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Loch", Culture);

        internal static global::System.Drawing.Bitmap MassIcon => (global::System.Drawing.Bitmap)ResourceManager.GetObject("MassIcon", Culture);

        internal static global::System.Drawing.Bitmap Quatenix_Innovation => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Quatenix_Innovation", Culture);

        internal static global::System.Drawing.Bitmap ZIP_Folder => (global::System.Drawing.Bitmap)ResourceManager.GetObject("ZIP_Folder", Culture);

        internal static global::System.Drawing.Bitmap anchor1 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("anchor1", Culture);

        internal static global::System.Drawing.Bitmap anchor2 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("anchor2", Culture);

        internal static global::System.Drawing.Bitmap bargroup2bam => (global::System.Drawing.Bitmap)ResourceManager.GetObject("bargroup2bam", Culture);

        internal static global::System.Drawing.Bitmap barseta => (global::System.Drawing.Bitmap)ResourceManager.GetObject("barseta", Culture);

        internal static global::System.Drawing.Bitmap barsxsi => (global::System.Drawing.Bitmap)ResourceManager.GetObject("barsxsi", Culture);

        internal static global::System.Drawing.Bitmap bauteil => (global::System.Drawing.Bitmap)ResourceManager.GetObject("bauteil", Culture);

        internal static global::System.Drawing.Bitmap extend => (global::System.Drawing.Bitmap)ResourceManager.GetObject("extend", Culture);

        internal static global::System.Drawing.Bitmap open_projekt => (global::System.Drawing.Bitmap)ResourceManager.GetObject("open_projekt", Culture);

        internal static global::System.Drawing.Bitmap projekt => (global::System.Drawing.Bitmap)ResourceManager.GetObject("projekt", Culture);

        internal static global::System.Drawing.Bitmap renumber_bar => (global::System.Drawing.Bitmap)ResourceManager.GetObject("renumber_bar", Culture);

        internal static global::System.Drawing.Bitmap stoss1 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("stoss1", Culture);

        internal static global::System.Drawing.Bitmap stoss2 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("stoss2", Culture);

        internal static global::System.Drawing.Icon Lochicon => (global::System.Drawing.Icon)ResourceManager.GetObject("Lochicon", Culture);
    }
}
