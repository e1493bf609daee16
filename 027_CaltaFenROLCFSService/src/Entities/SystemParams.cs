/*
 * Bundles a CldSystem, its subjects, its field definitions and a session id into one serializable
 * parameter object.
 */
using System.Collections.Generic;


namespace CaltaFen.ROL.CFS.Service.Entities
{
    [System.Serializable]
    public class SystemParams
    {
        public CldSystem CldSystemModel { get; set; }
        public IEnumerable<Subject> Subjects { get; set; }
        public string SessionId { get; set; }
        public IEnumerable<FieldDefineInfo> FieldDefineInfos { get; set; }
    }
}
