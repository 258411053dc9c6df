namespace X.CommLib.Pandocs
{
    /// <summary>
    /// File.cs
    /// 
    /// pandoc forcing a file type on conversion. 
    /// 
    /// http://www.dotnetperls.com/pandoc
    /// 
    /// Pandoc Uses file extensions to determine document type. 
    /// </summary>
    public class File
    {
        /// <summary>
        /// Lets pandoc be told the type explicitly instead of inferring it from the file extension.
        /// </summary>
        public FileType FileType { get; set; }

        public string FilePath { get; set; }
    }
}
