/*
 * Plain data holder for a login template: its stored bytes, file type and version, its directory,
 * and flags that mark it as current or default.
 */
using System;
namespace CaltaFen.ROL.Definitions
{
    public class LoginTemplate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public byte[] Data { get; set; }
        public TemplateFileType FileType { get; set; }
        public double Version { get; set; }
        public bool IsCurrent { get; set; }
        public bool IsDefault { get; set; }
        public string Directory { get; set; }

    }
}
