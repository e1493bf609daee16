/*
 * Finds, for a field, the matching field among candidate fields, using a chain of matchers chosen
 * from the bits of a strategy flag value. BuildFieldAutoMapStrategy builds the chain. Each matcher
 * first asks the matcher it wraps and runs its own test only when that returns null, so an inner
 * matcher's result wins. The formula matcher looks up pairs precomputed by FormulaMapContext, the
 * title matcher scores normalized titles against a configured threshold, and the code matcher
 * needs an exact code match. Each matcher writes into a ref argument the strategy that produced
 * the result, or that it last tried.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.Text;
using System.Text.RegularExpressions;
using CaltaFen.ROL.Definitions.HistoryFieldLink;

namespace CaltaFen.ROL.Definitions
{
    public class FieldMapChainBuild
    {

        /// <summary>
        /// Returns null when none of the Formula, Name or Code bits is set. With Formula and Name
        /// set, the title matcher wraps the formula matcher, so formula pairs are tried before
        /// titles. When the Code bit is set, the result is a code matcher with no inner matcher,
        /// whatever was built before. HasFormulaMap is true only when the Formula bit is set, and
        /// each matcher built stores the full strategy value.
        /// </summary>
        public static FieldMapChain BuildFieldAutoMapStrategy(FieldMapStrategyEnum strategy)
        {
            FieldMapChain chain = null;
            bool hasFormulaMap = false;
            if (((int)FieldMapStrategyEnum.Formula & (int)strategy) == (int)FieldMapStrategyEnum.Formula)
            {
                chain = new FieldFormulaChain(null);
                hasFormulaMap = true;
                chain.HasFormulaMap = hasFormulaMap;
                chain.MapStrategy = strategy;
            }
            if ((((int)FieldMapStrategyEnum.Name) & (int)strategy) == (int)FieldMapStrategyEnum.Name)
            {
                chain = new FieldTitleChain(chain);
                chain.HasFormulaMap = hasFormulaMap;
                chain.MapStrategy = strategy;
            }
            if ((((int)FieldMapStrategyEnum.Code) & (int)strategy) == (int)FieldMapStrategyEnum.Code)
            {
                chain = new FieldCodeChain(null);
                chain.HasFormulaMap = hasFormulaMap;
                chain.MapStrategy = strategy;
            } 
            return chain;
        }
    }

    public class FieldFormulaChain : FieldMapChain
    {
        public FieldFormulaChain(FieldMapChain handler): base(handler)
        {
            
        }
        /// <summary>
        /// Looks up field by ID among the context's precomputed (source, target) pairs and returns
        /// the target of the first pair that matches, or null. The context must be a
        /// FormulaMapContext whose pair list was built, which happens only when it was given both
        /// task codes. sourceFields is not read here.
        /// </summary>
        public override FieldDefine GetMapField(FieldDefine field, object[] sourceFields, IFormulaMapContext context, ref FieldMapStrategyEnum mapStrategy)
        {
            FieldDefine fd = null;
            // A non-null result from the inner matcher is returned as is, together with the
            // strategy it wrote into mapStrategy; the title and code matchers do the same.
            if (handler != null)
            {
                fd = handler.GetMapField(field, sourceFields, context, ref mapStrategy);
                if (fd != null)
                    return fd;
            }

            FormulaMapContext StrategyContext = (FormulaMapContext)context;
            List<FieldDefine[]> tasksMap = StrategyContext.FieldMapByFormulaTasks;
            FieldDefine targetDefine = null;
            foreach (FieldDefine[] item in tasksMap)
            {
                FieldDefine srcDef = item[0];
                FieldDefine tdt = item[1];
                if (srcDef.ID == field.ID)
                {
                    targetDefine = tdt;
                    break;
                }
            }
            // Set even when nothing matched, so after a miss the caller sees this matcher's
            // strategy rather than the inner matcher's.
            mapStrategy = FieldMapStrategyEnum.Formula;
            return targetDefine;
        }
        /// <summary>
        /// Overload for callers that do not need the strategy; the local copy is thrown away after
        /// the call.
        /// </summary>
        public override FieldDefine GetMapField(FieldDefine field, object[] sourceFields, IFormulaMapContext context)
        {
            FieldMapStrategyEnum tmp = FieldMapStrategyEnum.Formula;
            return this.GetMapField(field, sourceFields, context, ref tmp);
        }
    }

    public class FieldTitleChain : FieldMapChain
    {
        public FieldTitleChain(FieldMapChain handler) : base(handler) { }
        /// <summary>
        /// Picks the source field whose normalized title scores highest against field's normalized
        /// title, and accepts it only when the score reaches
        /// FieldMapServiceLocator.FieldTitleMatchSize. For scores 0.6, 0.9 and 0.9 and a threshold
        /// of 0.8, the second source is returned, because only a strictly higher score replaces the
        /// best, and FinalMatchSize becomes 0.9. On a miss FinalMatchSize keeps the value from the
        /// last successful call.
        /// </summary>
        public override FieldDefine GetMapField(FieldDefine field, object[]sourceFields, IFormulaMapContext context,ref FieldMapStrategyEnum mapStrategy)
        {
            FieldDefine fd = null;
            if (handler != null)
            {
                fd = handler.GetMapField(field, sourceFields, context, ref mapStrategy);
                if (fd != null)
                    return fd;
            }
            // sourceFields must really be a FieldDefine array. The cast through object only
            // reinterprets the array reference and throws InvalidCastException for any other
            // element type.
            FieldDefine[] srcFields =
                (FieldDefine[])(object)sourceFields;
            FieldDefine targetDefine = null;
            string tarFieldCode = field.Title;
            HandlerCodesWithSettings(ref tarFieldCode);
            FuzzyComparator comparator = new FuzzyComparator(tarFieldCode);
            // The best score and its index both start at 0, so a source is recorded only when it
            // scores above 0; if none does, the threshold test decides on a score of 0 with index
            // 0.
            float maxPoint = 0.0F;
            int maxMathIndex = 0;
            for (int index = 0; index < sourceFields.Length; index++)
            {
                string tmpComareStr = srcFields[index].Title;
                // Each candidate title goes through the same normalization as the target, so
                // ignored fragments and synonym spellings do not lower the score.
                HandlerCodesWithSettings(ref tmpComareStr);
                float point = comparator.CompareTo(tmpComareStr);
                if (point > maxPoint)
                {
                    maxPoint = point;
                    maxMathIndex = index;
                }
            }
            float sizeThreshold = FieldMapServiceLocator.FieldTitleMatchSize;
            if (maxPoint >= sizeThreshold)
            {
                targetDefine = srcFields[maxMathIndex];
                this.FinalMatchSize = maxPoint;
            }
            mapStrategy = FieldMapStrategyEnum.Name;
            return targetDefine;
        }
        public override FieldDefine GetMapField(FieldDefine field, object[] sourceFields, IFormulaMapContext context)
        {
            FieldMapStrategyEnum tmp = FieldMapStrategyEnum.Name;
            return this.GetMapField(field, sourceFields, context, ref tmp);
        }
        /// <summary>
        /// Normalizes a title in place. It first removes every configured ignore pattern, then
        /// rewrites each later entry of an equal-strings group to that group's first entry. Both
        /// steps are regular-expression replacements, so entries containing regex metacharacters
        /// act as patterns. For a group of amount and amt, the title amt due becomes amount due.
        /// Groups with fewer than two entries are skipped.
        /// </summary>
        private void HandlerCodesWithSettings(ref string tarFieldCode)
        {
            IList<EqualStringsDefine> equalStrGroup = FieldMapServiceLocator.AllEqualStrings;
            IList<string> ignores = FieldMapServiceLocator.AllIgnoreSpecialString;
            if (ignores != null)
            {
                foreach (string s in ignores)
                {
                    tarFieldCode = Regex.Replace(tarFieldCode, s, ""); ;
                }
            }
            if (equalStrGroup != null && equalStrGroup.Count > 0)
            {
                foreach (EqualStringsDefine def in equalStrGroup)
                {
                    if (def.EqualStringList.Count > 1)
                    {
                        string replaceStr = def.EqualStringList[0];
                        for (int i = 1; i < def.EqualStringList.Count; i++)
                        {
                            tarFieldCode = Regex.Replace(tarFieldCode,
                                def.EqualStringList[i], replaceStr);
                        }
                    }
                }
            }
        }

    }

    public class FieldCodeChain : FieldMapChain
    {
        public FieldCodeChain(FieldCodeChain handler) : base(handler) { }
        /// <summary>
        /// Returns the first source whose Code equals field.Code by ordinal string comparison, or
        /// null. The cast of sourceFields has the same requirement as in the title matcher.
        /// </summary>
        public override FieldDefine GetMapField(FieldDefine field, object[] sourceFields, IFormulaMapContext context,ref FieldMapStrategyEnum mapStrategy)
        {
            FieldDefine fd = null;
            if (handler != null)
            {
                fd = handler.GetMapField(field, sourceFields, context, ref mapStrategy);
                if (fd != null)
                    return fd;
            }
            FieldDefine[] srcFields =
                (FieldDefine[])(object)sourceFields;
            FieldDefine targetDefine = null;
            foreach (FieldDefine srcFd in srcFields)
            {
                if (srcFd.Code == field.Code)
                {
                    targetDefine = srcFd;
                    break;
                }
            }
            mapStrategy = FieldMapStrategyEnum.Code;
            return targetDefine;
        }
        public override FieldDefine GetMapField(FieldDefine field, object[] sourceFields, IFormulaMapContext context)
        {
            FieldMapStrategyEnum tmp = FieldMapStrategyEnum.Code;
            return this.GetMapField(field, sourceFields, context,ref tmp);
        }
    }
}
