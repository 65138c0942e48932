/*
 * Packs and unpacks app-service messages as ValueSets. A reply carries the command and subCommand
 * keys plus its JSON text cut into 64-character pieces under the keys data0, data1 and so on. A
 * request is read back by joining those pieces in order. PayloadCreator and PayloadParser mirror
 * each other, so key names and piece layout must change together.
 */
using IXVEVO.TouchpadGestureCore;
using System;
using System.Collections.Generic;
using Windows.Foundation.Collections;

namespace IXVEVO.TouchpadGesture
{
    public static class PayloadHelper
    {
        public const string _Command = "command";
        public const string TouchpadGestureCmd = "touchpadGesture";
        public const string SubCommand = "subCommand";
        public const string _ValueName = "valueName";

        public const int stringPieceMaxSize = 64;

        public static (string subCmd, string jsonString) PayloadParser(ValueSet vs)
        {
            string subCmd = string.Empty;
            string value = string.Empty;
            try
            {
                string json = string.Empty;
                // Assumes exactly two non-data keys, command and subCommand. Any extra key makes
                // the loop look up a dataN that is absent, which ends in the catch and leaves
                // value empty; subCmd is still returned if it was already read.
                int dataCount = vs.Count - 2;
                subCmd = vs[SubCommand].ToString();
                for (int i = 0; i < dataCount; i++)
                {
                    var key = $"data{i}";
                    json += vs[key].ToString();
                }
                value = json;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($@"{ex}");
            }
            return (subCmd, value);
        }

        public static ValueSet PayloadCreator(string subCmd, string returnJsonString)
        {
            LogHelper.WriteLog(returnJsonString);
            ValueSet response = new ValueSet();
            response.Add(_Command, PayloadHelper.TouchpadGestureCmd);
            response.Add(SubCommand, subCmd);
            List<string> pieces = DecomposeString(returnJsonString, stringPieceMaxSize);
            for (var i = 0; i < pieces.Count; i++)
            {
                var key = $"data{i}";
                response.Add(key, pieces[i]);
            }
            return response;
        }

        static List<string> DecomposeString(string target, int maxSize)
        {
            var pieces = new List<string>();

            // A null or empty string yields no pieces and so no data keys, which PayloadParser
            // turns back into an empty string.
            if (!string.IsNullOrEmpty(target))
            {
                for (int i = 0; i < target.Length; i += maxSize)
                {
                    // Takes a full maxSize slice or whatever remains: for a 130-character string
                    // and maxSize 64 this gives pieces of 64, 64 and 2.
                    var subSize = target.Length - i > maxSize ? maxSize : target.Length - i;
                    pieces.Add(target.Substring(i, subSize));
                }
            }

            return pieces;
        }
    }
}
