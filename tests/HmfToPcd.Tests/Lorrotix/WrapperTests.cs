/*
 * Tests that the Lorrotix wrapper types read from and write through to PCDLRN commands and message
 * boxes. The commands come from the Routine helper, which builds them from "COMMAND/" spec strings
 * and looks them up by ID. Each test wraps a command or a message box. It then checks the
 * wrapper's formatted ToString text and confirms that edits made through the wrapper reach the
 * underlying command.
 */
using LORROTIX.Pcdmis.Comments;
using LORROTIX.Pcdmis.Tracefields;
using LORROTIX.Pcdmis.Wrapped;
using PCDLRN;
using PCDLRN.StandIn;

namespace HmfToPcd.Tests.Lorrotix;

public class WrapperTests
{
    [Fact]
    public void CommentCommandReadsTheCommentAndItsLines()
    {
        // The spec holds an escaped "\n", which arrives as a real line break, so the comment
        // starts with two lines: "Check bore" and "Operator".
        using var routine = new Routine("COMMAND/ID=C1; IsComment=1; CommentCommand.CommentType=PCD_COMMENT_REPORT; CommentCommand.ID=C1; CommentCommand.Comment=Check bore\\nOperator");
        var comment = new CommentCommand(routine["C1"]);

        Assert.Equal("PCD_COMMENT_REPORT; Check bore\nOperator; C1", comment.ToString());
        Assert.Equal("Operator", comment.CommentCmd.GetLine(2));
        Assert.True(comment.CommentCmd.AddLine("Done"));
        Assert.True(comment.CommentCmd.RemoveLine(1));
        Assert.False(comment.CommentCmd.SetLine(5, "x"));
        // Read through IComment, the full text is the remaining lines joined with "\n".
        Assert.Equal("Operator\nDone", ((IComment)comment.CommentCmd).Comment);
    }

    [Fact]
    public void TracefieldCommandReadsTheFieldAndPicksValueOptions()
    {
        using var routine = new Routine("COMMAND/ID=TF1; IsTraceField=1; TraceFieldCommand.Name=Shift; TraceFieldCommand.DisplayMessage=Which shift?; TraceFieldCommand.Value=Early");
        var field = new TracefieldCommand(routine["TF1"]);

        field.TracefieldCmd.AddValueOption("Early");
        field.TracefieldCmd.AddValueOption("Late");
        // Value options are numbered from 1: index 2 selects "Late", which replaces the initial
        // value "Early" in ToString.
        field.TracefieldCmd.SetValueOptionIndex(2);

        Assert.Equal("Shift; Which shift?; Late", field.ToString());
        // GetValueOptions returns an object that has to be cast to string[] before comparing.
        Assert.Equal(["Early", "Late"], (string[])field.TracefieldCmd.GetValueOptions());
        field.TracefieldCmd.ClearValueOptions();
        Assert.Empty((string[])field.TracefieldCmd.GetValueOptions());
    }

    [Fact]
    public void WrappersPassThroughToTheCommand()
    {
        using var routine = new Routine(
            "COMMAND/Type=DIMENSION_KEYIN; ID=KEY1; GetUniqueID=3,4; GetText(NOMINAL,1)=5; DimensionCommand.Plus=0.1; ToolkitInternalCommands.Count=2",
            "COMMAND/ID=FCF1; ToleranceCommand.SegmentCount=2; ToleranceCommand.SizeNominal(1)=8");
        // GetUniqueID=3,4 supplies the Hi and Lo parts, which concatenate to "34" in the assertion
        // below.
        var command = new WrappedCommand(routine["KEY1"]);
        command.set_CadPointer(1, "surface");
        // Setting Plus on the wrapper changes the routine's own command, which is read back
        // directly as 0.3.
        var dimension = new WrappedDimensionCommand(routine["KEY1"]) { Plus = 0.3 };

        Assert.Equal(("KEY1", OBTYPE.DIMENSION_KEYIN, "5", "surface", "34"), (command.ID, command.Type, command.GetText(ENUM_FIELD_TYPES.NOMINAL, 1), command.get_CadPointer(1), command.UId.Hi + "" + command.UId.Lo));
        Assert.Equal(("DIMENSION_KEYIN", 0.3), (dimension.Type, routine["KEY1"].DimensionCommand.Plus));
        // Two separate wrappers over FCF1 read the same values, so the wrapper holds no copy of
        // its own.
        Assert.Equal((2, 8.0), (new WrappedToleranceCommand(routine["FCF1"]).SegmentCount, new WrappedToleranceCommand(routine["FCF1"]).SizeNominal(1)));
        Assert.Equal("ToolkitInternalCommands, 2", new WrappedToolkitInternalCommands(routine["KEY1"]).ToString());
        // GetNext follows the order of the specs passed to Routine, so the command after KEY1 is
        // FCF1.
        Assert.Equal("FCF1", command.GetNext().ID);
    }

    [Fact]
    public void WrappedMessageBoxPressesTheBoxesButtons()
    {
        using var files = new TestFiles();
        var app = new StandInApplication();
        var results = new List<ENUM_PRESS_BUTTON_RESULTS>();
        // Opening the routine raises a message box. The handler presses its buttons before Open
        // returns, so results is complete when the final assertion runs.
        app.OnPCDMessageBoxOpen += box =>
        {
            var wrapped = new WrappedMessageBox(box);
            // The box has no No button, so this press reports BUTTON_NOT_AVAILABLE. The first OK
            // closes it, and the second OK gets DIALOG_ALREADY_CLOSED.
            results.Add(wrapped.PressButton(ENUM_BUTTON_TYPE.IDNO));
            results.Add(wrapped.PressButton(ENUM_BUTTON_TYPE.IDOK));
            results.Add(wrapped.PressButton(ENUM_BUTTON_TYPE.IDOK));
            Assert.True(wrapped.IsClosed);
        };

        app.PartPrograms.Open(files.Write("old.prg", "VERSION/1", "LOADPROBE/P1"), "Offline");

        Assert.Equal([ENUM_PRESS_BUTTON_RESULTS.BUTTON_NOT_AVAILABLE, ENUM_PRESS_BUTTON_RESULTS.SUCCESS, ENUM_PRESS_BUTTON_RESULTS.DIALOG_ALREADY_CLOSED], results);
    }
}
