/*
 * Stand-in for the native kitchen library QSRPOSi.dll and the kitchen display server behind it,
 * with the entry points the project calls. Each call appends one line to a journal file, named by
 * the environment variable QSRPOSI_JOURNAL, else QSRPOSi.journal in the working folder: the entry
 * point and its arguments, struct fields and UTF-16 names written as UTF-8 text.
 * InitializeNetwork opens the network and CloseNetwork closes it; every other call returns
 * QSRPOSI_STATUS_SUCCESS while it is open and QSRPOSI_STATUS_NETWORKFAILURE while it is closed.
 * Renrotec.QSRLibrary.dll.config maps the decorated entry point names to these.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

#define QSRPOSI_STATUS_SUCCESS 0
#define QSRPOSI_STATUS_NETWORKFAILURE 1

/* Data/Check.cs and Data/Item.cs as marshalled: sequential, Pack 8, strings inline as UTF-16. */
typedef struct
{
    int32_t CheckNumber, Terminal, DestinationId, TableNumber, ServerId, TentNumber;
    uint8_t Training;
    uint16_t ServerName[31], CustomerName[31], TableName[21];
} Check;

typedef struct
{
    int32_t Type, ItemNumber, ParentItemNumber, ItemId, Department, Category, IdealCookTime;
    int32_t PriorityValue, PriorityTime, PriorityPercent, RushTime, RushPercent, Seat, Quantity;
    float UnitPrice;
    int32_t ModifierIds[3];
    int32_t VDPRoutingMask, VideoRoutingMask;
    uint8_t Appetizer, FreeItem, AlwaysFollowParent, CutItem, AddItem;
    uint16_t Description[21], ModifierDescription[3][21];
} Item;

static int network_open = 0;

static FILE *begin(const char *entry_point)
{
    const char *path = getenv("QSRPOSI_JOURNAL");
    FILE *journal = fopen(path ? path : "QSRPOSi.journal", "a");
    fputs(entry_point, journal);
    return journal;
}

static int end(FILE *journal)
{
    fputc('\n', journal);
    fclose(journal);
    return network_open ? QSRPOSI_STATUS_SUCCESS : QSRPOSI_STATUS_NETWORKFAILURE;
}

/* Writes " key=" and the null-terminated UTF-16 text, at most max units, as UTF-8. */
static void text(FILE *journal, const char *key, const uint16_t *s, int max)
{
    fprintf(journal, " %s=", key);
    for (int i = 0; i < max && s[i]; i++)
    {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < max && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80)
            fputc(c, journal);
        else if (c < 0x800)
            fprintf(journal, "%c%c", 0xC0 | c >> 6, 0x80 | (c & 0x3F));
        else if (c < 0x10000)
            fprintf(journal, "%c%c%c", 0xE0 | c >> 12, 0x80 | (c >> 6 & 0x3F), 0x80 | (c & 0x3F));
        else
            fprintf(journal, "%c%c%c%c", 0xF0 | c >> 18, 0x80 | (c >> 12 & 0x3F), 0x80 | (c >> 6 & 0x3F), 0x80 | (c & 0x3F));
    }
}

static void check(FILE *journal, const Check *c)
{
    fprintf(journal, " CheckNumber=%d Terminal=%d DestinationId=%d TableNumber=%d ServerId=%d TentNumber=%d Training=%d",
            c->CheckNumber, c->Terminal, c->DestinationId, c->TableNumber, c->ServerId, c->TentNumber, c->Training);
    text(journal, "ServerName", c->ServerName, 31);
    text(journal, "CustomerName", c->CustomerName, 31);
    text(journal, "TableName", c->TableName, 21);
}

static int name(const char *entry_point, int32_t checkNumber, int32_t course, const uint16_t *s)
{
    FILE *journal = begin(entry_point);
    fprintf(journal, " checkNumber=%d course=%d", checkNumber, course);
    text(journal, "name", s, 0x7FFFFFFF);
    return end(journal);
}

int InitializeNetwork(const char *localIPAddress, uint16_t localPort, uint16_t kdsPort)
{
    FILE *journal = begin("InitializeNetwork");
    fprintf(journal, " localIPAddress=%s localPort=%u kdsPort=%u", localIPAddress ? localIPAddress : "", localPort, kdsPort);
    network_open = 1;
    return end(journal);
}

int CloseNetwork(void)
{
    end(begin("CloseNetwork"));
    network_open = 0;
    return QSRPOSI_STATUS_SUCCESS;
}

int PingServer(int32_t timeout)
{
    FILE *journal = begin("PingServer");
    fprintf(journal, " timeout=%d", timeout);
    return end(journal);
}

int NewCheck(const Check *c)
{
    FILE *journal = begin("NewCheck");
    check(journal, c);
    return end(journal);
}

int NewCourseForCheck(const Check *c, int32_t course)
{
    FILE *journal = begin("NewCourse");
    check(journal, c);
    fprintf(journal, " course=%d", course);
    return end(journal);
}

int NewItem(int32_t checkNumber, int32_t course, const Item *item)
{
    FILE *journal = begin("NewItem");
    fprintf(journal, " checkNumber=%d course=%d Type=%d ItemNumber=%d ParentItemNumber=%d ItemId=%d Department=%d"
            " Category=%d IdealCookTime=%d PriorityValue=%d PriorityTime=%d PriorityPercent=%d RushTime=%d RushPercent=%d"
            " Seat=%d Quantity=%d UnitPrice=%.2f ModifierIds=%d,%d,%d VDPRoutingMask=%d VideoRoutingMask=%d Appetizer=%d"
            " FreeItem=%d AlwaysFollowParent=%d CutItem=%d AddItem=%d",
            checkNumber, course, item->Type, item->ItemNumber, item->ParentItemNumber, item->ItemId, item->Department,
            item->Category, item->IdealCookTime, item->PriorityValue, item->PriorityTime, item->PriorityPercent,
            item->RushTime, item->RushPercent, item->Seat, item->Quantity, item->UnitPrice, item->ModifierIds[0],
            item->ModifierIds[1], item->ModifierIds[2], item->VDPRoutingMask, item->VideoRoutingMask, item->Appetizer,
            item->FreeItem, item->AlwaysFollowParent, item->CutItem, item->AddItem);
    text(journal, "Description", item->Description, 21);
    for (int i = 0; i < 3; i++)
        text(journal, "ModifierDescription", item->ModifierDescription[i], 21);
    return end(journal);
}

int CancelItem(int32_t checkNumber, int32_t course, int32_t itemNumber, int32_t quantityToCancel)
{
    FILE *journal = begin("CancelItem");
    fprintf(journal, " checkNumber=%d course=%d itemNumber=%d quantityToCancel=%d", checkNumber, course, itemNumber, quantityToCancel);
    return end(journal);
}

int TotalCheck(int32_t checkNumber, float subTotal, float tax, float total)
{
    FILE *journal = begin("TotalCheck");
    fprintf(journal, " checkNumber=%d subTotal=%.2f tax=%.2f total=%.2f", checkNumber, subTotal, tax, total);
    return end(journal);
}

int TenderCheck(int32_t checkNumber, float subTotal, float tax, float total, float tender, float change)
{
    FILE *journal = begin("TenderCheck");
    fprintf(journal, " checkNumber=%d subTotal=%.2f tax=%.2f total=%.2f tender=%.2f change=%.2f",
            checkNumber, subTotal, tax, total, tender, change);
    return end(journal);
}

int TotalCourse(int32_t checkNumber, int32_t course, float subTotal, float tax, float total)
{
    FILE *journal = begin("TotalCourse");
    fprintf(journal, " checkNumber=%d course=%d subTotal=%.2f tax=%.2f total=%.2f", checkNumber, course, subTotal, tax, total);
    return end(journal);
}

int TenderCourse(int32_t checkNumber, int32_t course, float subTotal, float tax, float total, float tender, float change)
{
    FILE *journal = begin("TenderCourse");
    fprintf(journal, " checkNumber=%d course=%d subTotal=%.2f tax=%.2f total=%.2f tender=%.2f change=%.2f",
            checkNumber, course, subTotal, tax, total, tender, change);
    return end(journal);
}

int SetTableOpened(int32_t tableNumber, int32_t guestCount)
{
    FILE *journal = begin("SetTableOpened");
    fprintf(journal, " tableNumber=%d guestCount=%d", tableNumber, guestCount);
    return end(journal);
}

int SetTableCheckPaid(int32_t tableNumber, int32_t checkNumber)
{
    FILE *journal = begin("SetTableCheckPaid");
    fprintf(journal, " tableNumber=%d checkNumber=%d", tableNumber, checkNumber);
    return end(journal);
}

int SetTableDirtied(int32_t tableNumber)
{
    FILE *journal = begin("SetTableDirtied");
    fprintf(journal, " tableNumber=%d", tableNumber);
    return end(journal);
}

int SetTableCleared(int32_t tableNumber)
{
    FILE *journal = begin("SetTableCleared");
    fprintf(journal, " tableNumber=%d", tableNumber);
    return end(journal);
}

int SetTableName(int32_t checkNumber, int32_t course, const uint16_t *s)
{
    return name("SetTableName", checkNumber, course, s);
}

int SetCustomerName(int32_t checkNumber, int32_t course, const uint16_t *s)
{
    return name("SetCustomerName", checkNumber, course, s);
}

int SetCourseName(int32_t checkNumber, int32_t course, const uint16_t *s)
{
    return name("SetCourseName", checkNumber, course, s);
}
