/*
 * Holds an application's name and four version parts as strings, which UpdateManager parses as
 * integers.
 */
namespace SellaVia.Update.Contracts
{
    public class ProgramData : IProgramData
    {
        public string Name { get; set; }
        public string MajorRelease { get; set; }
        public string MinorRelease { get; set; }
        public string Build { get; set; }
        public string Revision { get; set; }
    }
}
