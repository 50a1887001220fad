#!/usr/bin/env python3
"""Rewrites the second group of NotYetBuilt.props: builds Game.csproj, leaves out every src/ file the compiler
reports an error in, and builds again until the build is clean. With --retry it first tries every file again.
Files named after --keep are never left out: their errors are printed and the run stops."""
import os, re, subprocess, sys

top = subprocess.run(['git', 'rev-parse', '--show-toplevel'], capture_output=True, text=True).stdout.strip()
os.chdir(top)
PROPS = 'NotYetBuilt.props'
ERR = re.compile(r'^(.*?)\((\d+),\d+\): error (CS\d+): (.*?)(?: \[.*\])?$')
args = sys.argv[1:]
retry = '--retry' in args
keep = set(os.path.normpath(a) for a in args[args.index('--keep') + 1:]) if '--keep' in args else set()

text = open(PROPS).read()
head, groups = text.split('<ItemGroup>', 1)[0], re.findall(r'<ItemGroup>(.*?)</ItemGroup>', text, re.S)
fixed = re.findall(r'Include="([^"]+)"', groups[0])
pending = [] if retry else re.findall(r'Include="([^"]+)"', groups[1])

def write():
    rows = ''.join('    <NotYetBuilt Include="%s" />\n' % p for p in sorted(set(pending)))
    with open(PROPS, 'w') as f:
        f.write(head + '<ItemGroup>' + groups[0] + '</ItemGroup>\n  <ItemGroup>\n' + rows + '  </ItemGroup>\n</Project>\n')

subprocess.run(['dotnet', 'restore', 'Game.csproj', '-v', 'q'], check=True)
while True:
    write()
    out = subprocess.run(['dotnet', 'build', 'Game.csproj', '--no-restore', '-v', 'q', '-clp:NoSummary'],
                         capture_output=True, text=True).stdout
    bad, other = {}, []
    for line in out.splitlines():
        m = ERR.match(line.strip())
        if not m:
            if ': error ' in line:
                other.append(line.strip())
            continue
        p = os.path.relpath(m.group(1), top)
        if p.startswith('src/'):
            bad.setdefault(p, []).append('%s:%s %s %s' % (p, m.group(2), m.group(3), m.group(4)))
        else:
            other.append(line.strip())
    if other:
        print('\n'.join(sorted(set(other)))); sys.exit(1)
    kept = [p for p in bad if os.path.normpath(p) in keep]
    if kept:
        for p in kept:
            print('\n'.join(sorted(set(bad[p]))))
        sys.exit(1)
    if not bad:
        break
    print('leaving out %d more files' % len(bad), flush=True)
    pending += bad
print('%d files left out, %d built' % (len(set(pending)), len(set(subprocess.run(
    ['git', 'ls-files', '--others', '--cached', 'src/*.cs'], capture_output=True, text=True).stdout.split())) - len(set(pending)) - len(fixed)))
