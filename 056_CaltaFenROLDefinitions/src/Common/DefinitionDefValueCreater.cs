/*
 * Builds default codes for survey tasks. DefTaskCode gives a fixed prefix plus the current date as
 * six digits, and DefTaskPreCode gives "Q" plus three random letters or digits from RandomStr.
 * Other task types throw NotSupportedException.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace CaltaFen.ROL.Definitions.Common
{
    public class DefinitionDefValueCreater
    {
        static string sChar = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        static string sNumber = "0123456789";

        public enum TaskType
        {
            tt_Normal,
            tt_Survey,
            /// <summary>
            /// TASK_SURVEY is an alias with the same value as tt_Survey, so the switches below
            /// treat both alike.
            /// </summary>
            TASK_SURVEY = tt_Survey
        }
        public static string DefTaskCode( TaskType taskType )
        {
            switch( taskType )
            {
                case TaskType.tt_Normal:
                    throw new NotSupportedException();
                case TaskType.tt_Survey:
                    return "DCWJ" + DateTime.Now.ToString("yyMMdd");
                default:
                    throw new NotSupportedException();
            }
        }

        public static string DefTaskPreCode( TaskType taskType )
        {
            switch( taskType )
            {
                case TaskType.tt_Normal:
                    throw new NotSupportedException();
                case TaskType.tt_Survey:
                    return "Q" + RandomStr(3, true, true, false);
                default:
                    throw new NotSupportedException();
            }
        }

        private static string RandomStr(int len,bool hasChar,bool hasNum,bool startWithChar )
        {
            // Each call seeds a fresh Random from four cryptographic random bytes, so calls made
            // in quick succession do not repeat the same sequence.
            Random rdm = new Random ( GetNewSeed ());
            string sAllowed = ( hasChar ? sChar : "" ) + ( hasNum? sNumber : "" );
            int iAllowedLen = sAllowed.Length;
            // Starts as null and grows by concatenation; with len 0 the loop never runs and the
            // method returns null.
            string strResult = null;
            for( int i = 0 ; i < len ; i ++ )
            {
                if(i==0&&startWithChar!=false)
                {
                    // When startWithChar is set, the first character is picked from the first 26
                    // allowed characters; these are the letters only because hasChar puts sChar
                    // ahead of sNumber.
                    strResult = strResult+sAllowed[rdm.Next(0, 26)];
                }
                else
                {
                   strResult = strResult+sAllowed[rdm.Next(0, iAllowedLen)];
                }
            }
            return strResult;
        }

        private static int GetNewSeed()
        {
            byte[] seed = new byte[4]; 
            RNGCryptoServiceProvider rnd = new RNGCryptoServiceProvider();
            rnd.GetBytes ( seed );
            return BitConverter.ToInt32 ( seed,0);
        }
    }
}
