/*
 * Drives the map manager through board imports and one replayed link. A fixed 128-cell board and
 * its hash feed Map_ImportForInit and Map_ImportForShuffle. Their refusals are compared by
 * exception message, and each accepted board is read back with Map_Export. The second case links
 * two cells on one manager and applies the resulting change record to another, then checks that
 * the boards, hashes and paths agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviNex.ClientUnity.GamePolyline;
using Xunit;

namespace Tests
{
    // None of these cases reaches the path search, which the CmLib expiry check holds.
    public class GamePolylineTests
    {
        /// <summary>
        /// Range(6, 48) gives ids 6 to 53 and Range(100, 80) gives ids 100 to 179. That makes 128
        /// bytes, none of them zero, so every cell starts occupied.
        /// </summary>
        static byte[] Board() =>
            Enumerable.Range(6, 48).Concat(Enumerable.Range(100, 80)).Select(i => (byte)i).ToArray();

        // The board hash both sides of the wire compute (protocol: seed, id or 0xff, shift by index % 26).
        static int Hash(IList<byte> ids)
        {
            int h = 1234567890;
            // An empty cell adds 0xff rather than 0, so clearing a cell still moves the hash. For
            // example, i = 0 with id 6 adds 6, and at i = 26 the shift starts again from 0.
            for (int i = 0; i < ids.Count; i++) h += (ids[i] != 0 ? ids[i] : 0xff) << (i % 26);
            return h;
        }

        /// <summary>
        /// Returns the thrown message, so the asserts compare it with the message constants on the
        /// exception type.
        /// </summary>
        static string Refusal(Action a) => Assert.Throws<CMyGamePolylineException>(a).Message;

        [Fact]
        public void ImportsAcceptAGoodBoardAndRefuseAWrongSizeOrHash()
        {
            byte[] ids = Board();
            var map = new CMyMapManager(CMyMapManager.MapType_01_UpToDown);
            map.Map_ImportForInit(ids, Hash(ids));
            Assert.Equal(ids, CMyMapManager.Map_Export(map.GetMapCells()));
            Assert.Equal(128, map.GetTagsCount());

            // Slicing off the first byte leaves 127 ids with a matching hash, so only the size
            // check can fail.
            Assert.Equal(CMyGamePolylineException.MapImport_InvalidMapSize, Refusal(() => map.Map_ImportForInit(ids[1..], Hash(ids[1..]))));
            Assert.Equal(CMyGamePolylineException.MapImport_InvalidHashCheck, Refusal(() => map.Map_ImportForInit(ids, Hash(ids) + 1)));

            byte[] shuffled = ids.Reverse().ToArray();
            map.Map_ImportForShuffle(shuffled, Hash(shuffled));
            Assert.Equal(shuffled, CMyMapManager.Map_Export(map.GetMapCells()));

            byte[] other = (byte[])shuffled.Clone();
            other[0] = 0;
            // Zeroing one cell keeps the length at 128 and the hash matches, so the shuffle import
            // refuses it at the check on the count of current ids.
            Assert.Equal(CMyGamePolylineException.MapImport_InvalidCurrentListIdsSize, Refusal(() => map.Map_ImportForShuffle(other, Hash(other))));
            Assert.Equal(CMyGamePolylineException.MapImport_InvalidHashCheck, Refusal(() => map.Map_ImportForShuffle(ids, Hash(ids) - 1)));
            // Both refusals left the reversed board in place.
            Assert.Equal(shuffled, CMyMapManager.Map_Export(map.GetMapCells()));
        }

        [Fact]
        public void CrossLineLinkReplayedOnASecondBoardGivesTheSameBoard()
        {
            byte[] ids = Board();
            (ids[1], ids[127]) = (ids[127], ids[1]);   // ids 6 and 7 share tag 1: now at opposite corners
            int hash = Hash(ids);
            var a = new CMyMapManager(CMyMapManager.MapType_01_UpToDown);
            var b = new CMyMapManager(CMyMapManager.MapType_01_UpToDown);
            a.Map_ImportForInit(ids, hash);
            b.Map_ImportForInit(ids, hash);

            CMyCell[][] cells = a.GetMapCells();
            // The link joins the two cells asserted below to need a cross-line connection; its
            // change record and hashAfter are what b replays.
            a.Map_ConnectCreate(cells[1][1], cells[8][16], true, out CMyPConnect link, out List<int> path,
                out List<int> moves, out byte[] change, out int hashAfter);
            Assert.Equal(CMyPConnect.ConnectType_CrossLine, link.ConnectType);
            Assert.NotEmpty(moves);

            // A record refused at its hash check leaves b's board as it was, so it applies afterwards.
            Assert.Equal(CMyGamePolylineException.MapImportChanging_InvalidHashCheck,
                Refusal(() => b.Map_ImportForConnect(true, change, hashAfter + 1, out _, out _, out _)));
            b.Map_ImportForConnect(true, change, hashAfter, out byte[] idsB, out List<int> pathB, out List<int> movesB);
            byte[] exportA = CMyMapManager.Map_Export(a.GetMapCells());
            Assert.Equal(exportA, CMyMapManager.Map_Export(b.GetMapCells()));
            Assert.Equal(hashAfter, Hash(exportA));
            // The two linked cells are cleared, which leaves two zeros on the board and 126 tags.
            Assert.Equal(2, exportA.Count(i => i == 0));
            Assert.Equal(path, pathB);
            Assert.Equal(126, b.GetTagsCount());
        }
    }
}
