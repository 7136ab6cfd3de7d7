/*
 * Gives names to the band block byte that comes from a receiver or from the channel plan database,
 * so code can cast that byte to BandBlockCode and compare or print it. Values 1 to 250 are
 * numbered blocks named after their own value. 251 to 253 and 255 are special entries, and
 * Undefined takes 0. The channel plan adviser casts each format item's band block byte to this
 * type when it builds band block contexts.
 */
namespace Sony.WirelessStudio;

/// <summary>
/// Band block of a receiver or of the channel plan, as the byte the device and the channel plan
/// database carry. Blocks are numbered (BLOCK32 is Code32); Undefined (0) is no block and Unknown
/// (255, the engine's TypeOfBandBlockCode.Unknown) is what a device without the function reports.
/// </summary>
public enum BandBlockCode : byte
{
    /// <summary>
    /// Zero is also default(BandBlockCode), so a field that was never assigned reads as Undefined,
    /// not as a numbered block.
    /// </summary>
    Undefined = 0,
    /// <summary>
    /// Each numbered name carries its own byte value, so a cast works both ways without a table:
    /// (BandBlockCode)32 is Code32, and (byte)BandBlockCode.Code32 is 32.
    /// </summary>
    Code1 = 1, Code2 = 2, Code3 = 3, Code4 = 4, Code5 = 5, Code6 = 6, Code7 = 7, Code8 = 8, Code9 = 9, Code10 = 10,
    Code11 = 11, Code12 = 12, Code13 = 13, Code14 = 14, Code15 = 15, Code16 = 16, Code17 = 17, Code18 = 18, Code19 = 19, Code20 = 20,
    Code21 = 21, Code22 = 22, Code23 = 23, Code24 = 24, Code25 = 25, Code26 = 26, Code27 = 27, Code28 = 28, Code29 = 29, Code30 = 30,
    Code31 = 31, Code32 = 32, Code33 = 33, Code34 = 34, Code35 = 35, Code36 = 36, Code37 = 37, Code38 = 38, Code39 = 39, Code40 = 40,
    Code41 = 41, Code42 = 42, Code43 = 43, Code44 = 44, Code45 = 45, Code46 = 46, Code47 = 47, Code48 = 48, Code49 = 49, Code50 = 50,
    Code51 = 51, Code52 = 52, Code53 = 53, Code54 = 54, Code55 = 55, Code56 = 56, Code57 = 57, Code58 = 58, Code59 = 59, Code60 = 60,
    Code61 = 61, Code62 = 62, Code63 = 63, Code64 = 64, Code65 = 65, Code66 = 66, Code67 = 67, Code68 = 68, Code69 = 69, Code70 = 70,
    Code71 = 71, Code72 = 72, Code73 = 73, Code74 = 74, Code75 = 75, Code76 = 76, Code77 = 77, Code78 = 78, Code79 = 79, Code80 = 80,
    Code81 = 81, Code82 = 82, Code83 = 83, Code84 = 84, Code85 = 85, Code86 = 86, Code87 = 87, Code88 = 88, Code89 = 89, Code90 = 90,
    Code91 = 91, Code92 = 92, Code93 = 93, Code94 = 94, Code95 = 95, Code96 = 96, Code97 = 97, Code98 = 98, Code99 = 99, Code100 = 100,
    Code101 = 101, Code102 = 102, Code103 = 103, Code104 = 104, Code105 = 105, Code106 = 106, Code107 = 107, Code108 = 108, Code109 = 109, Code110 = 110,
    Code111 = 111, Code112 = 112, Code113 = 113, Code114 = 114, Code115 = 115, Code116 = 116, Code117 = 117, Code118 = 118, Code119 = 119, Code120 = 120,
    Code121 = 121, Code122 = 122, Code123 = 123, Code124 = 124, Code125 = 125, Code126 = 126, Code127 = 127, Code128 = 128, Code129 = 129, Code130 = 130,
    Code131 = 131, Code132 = 132, Code133 = 133, Code134 = 134, Code135 = 135, Code136 = 136, Code137 = 137, Code138 = 138, Code139 = 139, Code140 = 140,
    Code141 = 141, Code142 = 142, Code143 = 143, Code144 = 144, Code145 = 145, Code146 = 146, Code147 = 147, Code148 = 148, Code149 = 149, Code150 = 150,
    Code151 = 151, Code152 = 152, Code153 = 153, Code154 = 154, Code155 = 155, Code156 = 156, Code157 = 157, Code158 = 158, Code159 = 159, Code160 = 160,
    Code161 = 161, Code162 = 162, Code163 = 163, Code164 = 164, Code165 = 165, Code166 = 166, Code167 = 167, Code168 = 168, Code169 = 169, Code170 = 170,
    Code171 = 171, Code172 = 172, Code173 = 173, Code174 = 174, Code175 = 175, Code176 = 176, Code177 = 177, Code178 = 178, Code179 = 179, Code180 = 180,
    Code181 = 181, Code182 = 182, Code183 = 183, Code184 = 184, Code185 = 185, Code186 = 186, Code187 = 187, Code188 = 188, Code189 = 189, Code190 = 190,
    Code191 = 191, Code192 = 192, Code193 = 193, Code194 = 194, Code195 = 195, Code196 = 196, Code197 = 197, Code198 = 198, Code199 = 199, Code200 = 200,
    Code201 = 201, Code202 = 202, Code203 = 203, Code204 = 204, Code205 = 205, Code206 = 206, Code207 = 207, Code208 = 208, Code209 = 209, Code210 = 210,
    Code211 = 211, Code212 = 212, Code213 = 213, Code214 = 214, Code215 = 215, Code216 = 216, Code217 = 217, Code218 = 218, Code219 = 219, Code220 = 220,
    Code221 = 221, Code222 = 222, Code223 = 223, Code224 = 224, Code225 = 225, Code226 = 226, Code227 = 227, Code228 = 228, Code229 = 229, Code230 = 230,
    Code231 = 231, Code232 = 232, Code233 = 233, Code234 = 234, Code235 = 235, Code236 = 236, Code237 = 237, Code238 = 238, Code239 = 239, Code240 = 240,
    /// <summary>
    /// Code250 is the last numbered block, because the entries below take 251 upward.
    /// </summary>
    Code241 = 241, Code242 = 242, Code243 = 243, Code244 = 244, Code245 = 245, Code246 = 246, Code247 = 247, Code248 = 248, Code249 = 249, Code250 = 250,
    /// <summary>
    /// 251, 252 and 253 come straight after the numbered blocks, so a range check for a numbered
    /// block has to stop at 250, not at 253.
    /// </summary>
    M = 251,
    UNSP = 252,
    /// <summary>
    /// FullBlock is 253 here but 254 in DestinationCode, so the two enums cannot be converted into
    /// each other by value.
    /// </summary>
    FullBlock = 253,
    /// <summary>
    /// 254 has no name. A byte of 254 cast to this type keeps its value, but Enum.IsDefined rejects
    /// it and ToString prints the digits.
    /// </summary>
    Unknown = 255,
    /// <summary>
    /// NoFunction is a second name for 255, so NoFunction == Unknown is true, and one switch cannot
    /// carry case labels for both.
    /// </summary>
    NoFunction = Unknown,
}
