/*
 * Message object that carries a single cache guid as a string.
 */
using System;

namespace CaltaFen.ROL.Export
{
    public class MsgOnLoginfoWindowClose
    {
        public String CacheGuid;
    }
}
