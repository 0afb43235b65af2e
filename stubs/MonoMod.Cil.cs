// Stand-in for MonoMod's IL cursor, over the instructions of a Harmony transpiler.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using HarmonyLib;

namespace MonoMod.Cil
{
    public enum MoveType
    {
        After
    }

    public class ILContext
    {
        public delegate void Manipulator(ILContext il);

        /// <summary>
        /// Holds Harmony CodeInstructions, where MonoMod's ILContext holds Cecil instructions, so
        /// the cursor and the Match methods work on CodeInstruction.
        /// </summary>
        public List<CodeInstruction> Instrs;
    }

    public class ILCursor
    {
        private readonly List<CodeInstruction> instrs;
        private int index;
        private bool afterLabels;

        public ILCursor(ILContext il)
        {
            instrs = il.Instrs;
        }

        // Moves past the first run of instructions that the predicates match in turn.
        public void GotoNext(MoveType moveType, params Func<CodeInstruction, bool>[] predicates)
        {
            for (int i = index; i + predicates.Length <= instrs.Count; i++)
            {
                if (Enumerable.Range(0, predicates.Length).All(j => predicates[j](instrs[i + j])))
                {
                    index = i + predicates.Length;
                    return;
                }
            }
            throw new KeyNotFoundException("GotoNext found no match");
        }

        public void MoveAfterLabels()
        {
            afterLabels = true;
        }

        public void Emit(Mono.Cecil.Cil.OpCode opcode, int operand)
        {
            Insert(new CodeInstruction(typeof(OpCodes).GetFields().Select(f => (OpCode)f.GetValue(null)).First(o => o.Value == opcode.Value), operand));
        }

        public void EmitDelegate<T>(T d) where T : Delegate
        {
            Insert(CodeInstruction.CallClosure(d));
        }

        // After MoveAfterLabels, the instruction inserted takes the labels of the one at the cursor.
        private void Insert(CodeInstruction instr)
        {
            if (afterLabels)
            {
                instr.labels.AddRange(instrs[index].labels);
                instrs[index].labels.Clear();
                afterLabels = false;
            }
            instrs.Insert(index++, instr);
        }
    }

    public static class ILPatternMatchingExt
    {
        public static bool MatchLdarg(this CodeInstruction x, int index)
        {
            return x.IsLdarg(index);
        }

        public static bool MatchLdloc(this CodeInstruction x, int index)
        {
            var name = x.opcode.Name;
            return name == "ldloc" || name == "ldloc.s" ? (x.operand as LocalBuilder)?.LocalIndex == index : name == "ldloc." + index;
        }

        public static bool MatchIsinst(this CodeInstruction x, string fullName)
        {
            return x.opcode == OpCodes.Isinst && (x.operand as Type)?.FullName == fullName;
        }

        public static bool MatchLdfld(this CodeInstruction x, FieldInfo field)
        {
            return x.opcode == OpCodes.Ldfld && Equals(x.operand, field);
        }

        public static bool MatchBrfalse(this CodeInstruction x, out object label)
        {
            // The operand is handed out even when the opcode does not match, while MonoMod gives
            // the label only on a match.
            label = x.operand;
            return x.opcode == OpCodes.Brfalse || x.opcode == OpCodes.Brfalse_S;
        }
    }
}
